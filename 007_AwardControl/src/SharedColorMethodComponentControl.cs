using GalvoTra.Common;

namespace GalvoTra.Control
{
    /// <summary>
    /// Credit texts of the IOTA award cells, as IotaAwardControl's FindCreditMatch writes them; the
    /// IOTA view reads a band cell back through these names to count the group.
    /// </summary>
    public static class SharedColorMethodComponentControl
    {
        public static string Queued { get { return Credit.GetName(CreditSubmitted.Granted); } }
        public static string ModeQueued { get { return Credit.GetName(CreditSubmitted.Submitted); } }
        public static string Received { get { return Credit.GetName(CreditSubmitted.Confirmed); } }
        public static string Confirmed { get { return Credit.GetName(CreditSubmitted.Eligible); } }
    }
}
