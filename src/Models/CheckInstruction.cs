/*
 * Holds one check or work instruction and derives a display name and a German label for its type
 * from the stored strings.
 */
using System;

namespace CYDARA.Models
{
    [Serializable]
    public class CheckInstruction
    {
        public CheckInstruction(string description)
        {
            this.description = description;
        }

        public CheckInstruction()
        { }

        public string description
        {
            get;
            set;
        }
        public string guid
        {
            get;
            set;
        }

        public string name
        {
            get;
            set;
        }
        public string name2
        {
            get;
            set;
        } = "";
        public int id
        {
            get;
            set;
        }

        /// <summary>
        /// Joins the trimmed name and description with " - " only when both are non-empty; for
        /// example, name "A1" and description " Check seal " give "A1 - Check seal". Name and
        /// description must not be null.
        /// </summary>
        public string fullname
        {
            get
            {
                string fullname = name.Trim();
                if (description.Trim().Length > 0)
                {
                    if (fullname.Length > 0) fullname += " - ";
                    fullname += this.description.Trim();
                }
                return fullname;
            }
        }

        public string instructiontype { get; set; } = "";
        /// <summary>
        /// "checkinstruction" maps to Prüfanweisung; "workinstruction", the empty default and any
        /// other value all give Arbeitsanweisung.
        /// </summary>
        public string InstructionType
        {
            get
            {
                switch(instructiontype)
                {
                    case "checkinstruction":
                        return "Prüfanweisung";
                    case "workinstruction":
                        return "Arbeitsanweisung";
                    default:
                        return "Arbeitsanweisung";
                }
            }
        }
    } 
}
