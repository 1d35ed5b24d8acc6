using EvvaTro.TalredexSystemLog;
using System;

namespace EvvaTro.Shared.ValriTo
{
    /// <summary>
    /// l'ultima versione del TP utilizzata per la DEMO = 20160002
    /// </summary>
    public struct TtpVersion
    {
        /// <summary>
        /// es. anno = 2016 del record "20160001"
        /// </summary>
        public int Anno;

        /// <summary>
        /// es. versione = 2 del record "20160002"
        /// </summary>
        public int Versione;

        /// <summary>
        /// Costruttore 
        /// </summary>
        /// <param name="value">impostato di default alla versione TP20160002</param>
        /// <remarks>L'ultima versione del TP utilizzata per la DEMO = 20160002</remarks>
        public TtpVersion(string value = "20160002")
        {
            try
            {
                // The first four characters are the year and the rest is the version: "20160002"
                // gives Anno 2016, Versione 2.
                this.Anno = int.Parse(value.Substring(0, 4));
                this.Versione = int.Parse(value.Substring(4));
            }
            catch (Exception ex)
            {
                // Null, short or non-numeric input is logged, not rethrown, and falls back to 2016
                // version 2.
                TalredexLogger.Instance().Error("Decode TP version error, set default value to 20160002", ex);
                this.Anno = 2016;
                this.Versione = 2;
            }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="value">valore della versione nel tipo da convertire est. 20160002</param>
        public TtpVersion(long value = 20160002) : this(value.ToString("00000000"))
        {
        }

        /// <summary>
        /// Crea una versione sottoforma di stringa
        /// </summary>
        /// <returns></returns>
        public string Get()
        {
            // Four-digit padding makes this the inverse of the string constructor: 2016 and 2 give
            // "20160002".
            return string.Format("{0:D4}{1:D4}", this.Anno, this.Versione);
        }
    }
}
