// Stand-in for the Growl.Connector library (not served by a registry): the notification types,
// application, notification and response that a GNTP/1.0 client sends and reads. Own code.
using System;

namespace Growl.Connector
{
    /// <summary>
    /// GNTP notification priority, sent as its number.
    /// </summary>
    public enum Priority
    {
        VeryLow = -2,
        Moderate = -1,
        Normal = 0,
        High = 1,
        Emergency = 2
    }

    public class Application
    {
        public Application(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [Serializable]
    public class NotificationType
    {
        private string name;
        private string displayName;

        public NotificationType(string name, string displayName = null)
        {
            this.name = name;
            this.displayName = displayName ?? name;
        }

        public string Name => name;
        public string DisplayName => displayName;
    }

    public class Notification
    {
        public Notification(string applicationName, string name, string id, string title, string text)
        {
            ApplicationName = applicationName;
            Name = name;
            Id = id;
            Title = title;
            Text = text;
        }

        public string ApplicationName { get; }
        public string Name { get; }
        public string Id { get; }
        public string Title { get; }
        public string Text { get; }
        public Priority Priority { get; set; }
    }

    /// <summary>
    /// A GNTP answer: "-OK", or "-ERROR" with Error-Code and Error-Description.
    /// </summary>
    public class Response
    {
        public Response(bool isOk, int errorCode, string errorDescription)
        {
            IsOK = isOk;
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
        }

        public bool IsOK { get; }
        public int ErrorCode { get; }
        public string ErrorDescription { get; }
    }

    public delegate void ResponseEventHandler(Response response, object state);
}

namespace Growl.Connector.Cryptography
{
    /// <summary>
    /// Only unencrypted messages (GNTP "NONE") are sent.
    /// </summary>
    public enum SymmetricAlgorithmType
    {
        PlainText
    }
}
