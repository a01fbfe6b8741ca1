/*
 * Describes one catalogue error with a note, a checked flag and counters for not-ok, reworked,
 * reworked-ok and failed results. It builds a display name from the catalogue number and the
 * description.
 */
using System;

namespace CYDARA.Models
{
    [Serializable]
    public class ErrorDetail
    {
        public ErrorDetail(string catalogueNumber, string errorDescription)
        {
            this.cataloguenumber = catalogueNumber;
            this.errordescription = errorDescription;
        }

        public ErrorDetail()
        { }

        public string cataloguenumber
        {
            get;
            set;
        }
        public string errordescription
        {
            get;
            set;
        }
        public string note
        {
            get;
            set;
        }

        public bool ischecked
        {
            get;
            set;
        }

        /// <summary>
        /// All four counters start at 0, and nothing in this class changes them.
        /// </summary>
        public int countnotok
        {
            get;
            set;
        } = 0;
        public int countreworked
        {
            get;
            set;
        } = 0;
        public int countreworkedok
        {
            get;
            set;
        } = 0;
        public int countfailed

        {
            get;
            set;
        } = 0;
        /// <summary>
        /// Trims the catalogue number and adds " - " plus the trimmed description only when the
        /// description is non-blank; for example, "E12" and "Leak" give "E12 - Leak", and a blank
        /// number gives just "Leak". Both values must not be null.
        /// </summary>
        public string FullName
        {
            get
            {

                string fullname = this.cataloguenumber.Trim();
                if (this.errordescription.Trim().Length > 0)
                {
                    if (fullname.Length > 0) fullname += " - ";
                    fullname += this.errordescription.Trim();
                }
                return fullname;
            }
        }





    }
}
