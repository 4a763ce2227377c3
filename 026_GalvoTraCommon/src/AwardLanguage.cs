/*
 * Provides the texts of the award views in English or Spanish, plus the award-type codes, the
 * credit steps and their labels. ReturnMessage picks one of two dictionaries by language and
 * indexes it by message key. Both dictionaries hold the same 18 keys as
 * ControlLanguageMessagesEnum, so every declared key resolves in either language. ReflectionName
 * repeats each message key as a constant of the same name. Credit turns a credit step or flag into
 * a label, and the flag labels are empty when the flag is false.
 */
using System.Collections.Generic;

namespace GalvoTra.Common
{
    /// <summary>
    /// Award codes of the WAZ award view.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// The members take implicit values in declaration order, Cq 0 through WazPhone 4.
        /// Inserting a member anywhere but the end renumbers the members after it.
        /// </summary>
        public enum AwardTypeEnum
        {
            Cq,
            WAZ,
            WazCW,
            WazDigital,
            WazPhone
        }
    }

    /// <summary>
    /// Texts of the WAC award view, in English and Spanish.
    /// </summary>
    public enum ControlLanguageMessagesEnum
    {
        Cards,
        Credit,
        Description,
        DxccSub,
        Entity,
        Erro,
        HitErro,
        NotWorked,
        Please,
        Qsls,
        Received,
        Requested,
        SCards,
        Slash,
        Total,
        Worked,
        lotwSent,
        qslSent
    }

    /// <summary>
    /// Each constant equals the enum member of the same name. A key added to
    /// ControlLanguageMessagesEnum needs a matching constant here to keep the two lists in step.
    /// </summary>
    public static class ReflectionName
    {
        public const ControlLanguageMessagesEnum Cards = ControlLanguageMessagesEnum.Cards;
        public const ControlLanguageMessagesEnum Credit = ControlLanguageMessagesEnum.Credit;
        public const ControlLanguageMessagesEnum Description = ControlLanguageMessagesEnum.Description;
        public const ControlLanguageMessagesEnum DxccSub = ControlLanguageMessagesEnum.DxccSub;
        public const ControlLanguageMessagesEnum Entity = ControlLanguageMessagesEnum.Entity;
        public const ControlLanguageMessagesEnum Erro = ControlLanguageMessagesEnum.Erro;
        public const ControlLanguageMessagesEnum HitErro = ControlLanguageMessagesEnum.HitErro;
        public const ControlLanguageMessagesEnum NotWorked = ControlLanguageMessagesEnum.NotWorked;
        public const ControlLanguageMessagesEnum Please = ControlLanguageMessagesEnum.Please;
        public const ControlLanguageMessagesEnum Qsls = ControlLanguageMessagesEnum.Qsls;
        public const ControlLanguageMessagesEnum Received = ControlLanguageMessagesEnum.Received;
        public const ControlLanguageMessagesEnum Requested = ControlLanguageMessagesEnum.Requested;
        public const ControlLanguageMessagesEnum SCards = ControlLanguageMessagesEnum.SCards;
        public const ControlLanguageMessagesEnum Slash = ControlLanguageMessagesEnum.Slash;
        public const ControlLanguageMessagesEnum Total = ControlLanguageMessagesEnum.Total;
        public const ControlLanguageMessagesEnum Worked = ControlLanguageMessagesEnum.Worked;
        public const ControlLanguageMessagesEnum lotwSent = ControlLanguageMessagesEnum.lotwSent;
        public const ControlLanguageMessagesEnum qslSent = ControlLanguageMessagesEnum.qslSent;
    }

    public static class Language
    {
        public enum enumLanguages
        {
            English,
            Spanish
        }

        /// <summary>
        /// Every enum key must have an entry here, because ReturnMessage indexes the dictionary
        /// directly and a missing key throws KeyNotFoundException. Slash carries a space on each
        /// side, so text built around it reads like "3 / 5".
        /// </summary>
        private static readonly Dictionary<ControlLanguageMessagesEnum, string> English = new Dictionary<ControlLanguageMessagesEnum, string>
        {
                { ControlLanguageMessagesEnum.Cards, "Cards" },
                { ControlLanguageMessagesEnum.Credit, "Credit" },
                { ControlLanguageMessagesEnum.Description, "Description" },
                { ControlLanguageMessagesEnum.DxccSub, "DXCC submitted" },
                { ControlLanguageMessagesEnum.Entity, "Entity" },
                { ControlLanguageMessagesEnum.Erro, "Error" },
                { ControlLanguageMessagesEnum.HitErro, "Query error" },
                { ControlLanguageMessagesEnum.NotWorked, "Not worked" },
                { ControlLanguageMessagesEnum.Please, "Please select an award" },
                { ControlLanguageMessagesEnum.Qsls, "QSLs" },
                { ControlLanguageMessagesEnum.Received, "Received" },
                { ControlLanguageMessagesEnum.Requested, "Requested" },
                { ControlLanguageMessagesEnum.SCards, "Cards sent" },
                { ControlLanguageMessagesEnum.Slash, " / " },
                { ControlLanguageMessagesEnum.Total, "Total" },
                { ControlLanguageMessagesEnum.Worked, "Worked" },
                { ControlLanguageMessagesEnum.lotwSent, "LoTW sent" },
                { ControlLanguageMessagesEnum.qslSent, "QSL sent" }
        };

        /// <summary>
        /// Has the same key set as English. Some entries, such as Total and Slash, are the same
        /// text in both languages.
        /// </summary>
        private static readonly Dictionary<ControlLanguageMessagesEnum, string> Spanish = new Dictionary<ControlLanguageMessagesEnum, string>
        {
                { ControlLanguageMessagesEnum.Cards, "Tarjetas" },
                { ControlLanguageMessagesEnum.Credit, "Crédito" },
                { ControlLanguageMessagesEnum.Description, "Descripción" },
                { ControlLanguageMessagesEnum.DxccSub, "DXCC enviado" },
                { ControlLanguageMessagesEnum.Entity, "Entidad" },
                { ControlLanguageMessagesEnum.Erro, "Error" },
                { ControlLanguageMessagesEnum.HitErro, "Error de consulta" },
                { ControlLanguageMessagesEnum.NotWorked, "No trabajado" },
                { ControlLanguageMessagesEnum.Please, "Seleccione un diploma" },
                { ControlLanguageMessagesEnum.Qsls, "QSLs" },
                { ControlLanguageMessagesEnum.Received, "Recibido" },
                { ControlLanguageMessagesEnum.Requested, "Solicitado" },
                { ControlLanguageMessagesEnum.SCards, "Tarjetas enviadas" },
                { ControlLanguageMessagesEnum.Slash, " / " },
                { ControlLanguageMessagesEnum.Total, "Total" },
                { ControlLanguageMessagesEnum.Worked, "Trabajado" },
                { ControlLanguageMessagesEnum.lotwSent, "LoTW enviado" },
                { ControlLanguageMessagesEnum.qslSent, "QSL enviada" }
        };

        /// <summary>
        /// Any language value other than Spanish, including an undefined cast value, falls back to
        /// English. For example, ReturnMessage(Worked, Spanish) returns "Trabajado" and
        /// ReturnMessage(Worked, English) returns "Worked". A message value outside the enum throws
        /// KeyNotFoundException rather than returning null.
        /// </summary>
        public static string ReturnMessage(ControlLanguageMessagesEnum message, enumLanguages language)
        {
            return (language == enumLanguages.Spanish ? Spanish : English)[message];
        }
    }

    /// <summary>
    /// Steps of an award credit.
    /// </summary>
    public enum CreditSubmitted
    {
        /// <summary>
        /// The values run 0 to 3 in declaration order, Eligible to Granted. GetName shows them by
        /// member name.
        /// </summary>
        Eligible,
        Confirmed,
        Submitted,
        Granted
    }

    /// <summary>
    /// Texts of award credits for the award grids.
    /// </summary>
    public static class Credit
    {
        /// <summary>
        /// Enum ToString gives the member name, for example "Submitted" for Submitted. An undefined
        /// numeric value comes back as its digits, so (CreditSubmitted)7 gives "7".
        /// </summary>
        public static string GetName(CreditSubmitted credit)
        {
            return credit.ToString();
        }

        /// <summary>
        /// A false flag gives an empty string rather than null, so the caller can show it as blank
        /// text without a null check.
        /// </summary>
        public static string GetApplied(bool applied)
        {
            return applied ? "Applied" : string.Empty;
        }

        /// <summary>
        /// Returns "Granted" only for true. False gives an empty string, the same as the other flag
        /// labels.
        /// </summary>
        public static string GetButtonTextTrue(bool granted)
        {
            return granted ? "Granted" : string.Empty;
        }

        /// <summary>
        /// Returns "Submitted" only for true. False gives an empty string.
        /// </summary>
        public static string GetButtonTextFalse(bool submitted)
        {
            return submitted ? "Submitted" : string.Empty;
        }
    }
}
