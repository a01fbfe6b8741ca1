/*
 * Wraps a shift stored as an integer in XML and converts it to and from the Shifts enum and a
 * German display name. ShiftValue converts between the two forms, and both constructors set the
 * value through it, so a new Shift always starts valid. Deserialised XML can write any integer
 * into ShiftValueInt, though, and reading ShiftValue or DisplayName then throws unless the number
 * is 1, 2 or 4.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    public class Shift
    {
        /// <summary>
        /// The only field serialized. ShiftValue and DisplayName are computed from it.
        /// </summary>
        [XmlElement("shiftvalue")]
        public int ShiftValueInt { get; set; }

        public Shifts ShiftValue
        {
            get
            {
                switch (ShiftValueInt)
                {
                    case 1: return Shifts.EARLY;
                    case 2: return Shifts.LATE;
                    case 4: return Shifts.NIGHT;
                }
                // Any number other than 1, 2 or 4, including 0, 3 and 7, raises this exception.
                throw new Exception("Invalid shift");
            }
            set
            {
                // ALLDAY has no case here, so assigning it leaves ShiftValueInt unchanged.
                switch (value)
                {
                    case Shifts.EARLY: ShiftValueInt = 1; break;
                    case Shifts.LATE: ShiftValueInt = 2; break;
                    case Shifts.NIGHT: ShiftValueInt = 4; break;
                }
            }
        }

        public string DisplayName
        {
            get
            {
                string TheValue = "unbekannt";
                // Goes through ShiftValue, so an invalid stored number throws here as well.
                switch (ShiftValue)
                {
                    case Shifts.EARLY:
                        TheValue = "Frühschicht";
                        break;
                    case Shifts.LATE:
                        TheValue = "Spätschicht";
                        break;
                    case Shifts.NIGHT:
                        TheValue = "Nachtschicht";
                        break;
                }
                return TheValue;
            }
        }

        public Shift() {
            // Sets 1, so XmlSerializer starts from an early shift and replaces it only when the
            // XML has a shiftvalue element.
            ShiftValue = Shifts.EARLY;
        }

        public Shift(Shifts shift)
        {
            ShiftValue = shift;
        }

        /// <summary>
        /// The numbers match the stored integers; ALLDAY (all shifts) is only asked for, never stored.
        /// </summary>
        public enum Shifts { EARLY = 1, LATE = 2, NIGHT = 4, ALLDAY = 7}
    }
}
