/*
 * Models a contact read from XML and derives display values from its raw string fields: a name
 * with its parent, an icon file, a German type label, an enum type and a one-line postal address.
 * The contacttype string drives these values. "organisation" and "person" are the values it tests
 * for, and anything else is treated like a person.
 */
using Xamarin.Forms;
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("contact")]

    public class Contact
    {
        /// <summary>
        /// ContactType below produces these values from the contacttype string.
        /// </summary>
        public enum ContactTypes
        {
            ORGANISATION = 0,
            PERSON = 1
        }

        public long id { get; set; }

        public string contacttype { get; set; }

        public string fullname { get; set; }

        /// <summary>
        /// Appends " - " and parent_fullname only for contacttype "person" with a non-empty
        /// parent_id and a non-blank city. Organisations, people without a parent or city, and any
        /// other type get fullname alone.
        /// </summary>
        public string fullnamewithparent
        {
            get
            {
                switch (contacttype) {
                    case "person":
                        if (parent_id == "")
                        {
                            return fullname;
                        }
                        else
                        {
                            if (address_postal_city.Trim() != "")
                            {
                                return fullname + " - " + parent_fullname;
                            }
                            else
                            {
                                return fullname;
                            }
                        }
                    default:
                        return fullname;
                }
            }
        }

        public string parent_id { get; set; }

        public string parent_fullname { get; set; }

        public string contactname { get; set; }

        /// <summary>
        /// An organisation shows building.png; a person, any other value and null all fall to the
        /// default and show person.png.
        /// </summary>
        public string contacttypeimage
        {
            get
            {
                switch (contacttype)
                {
                    case "organisation":
                        return "building.png";
                    default:
                        return "person.png";
                }
            }
        }

        public string contacttypename
        {
            get
            {
                switch (contacttype)
                {
                    case "organisation":
                        return "Organisationskontakt";
                    default:
                        return "Personenkontakt";
                }
            }
        }

        public string address_postal_street { get; set; }

        public string address_postal_city { get; set; }

        public string address_postal_zipcode { get; set; }

        public string address_postal_state { get; set; }

        public string address_postal_country { get; set; }

        public string phone_business1 { get; set; }

        public string phone_business2 { get; set; }

        public string phone_business_mobile { get; set; }

        public string phone_business_fax { get; set; }

        public string email1 { get; set; }

        public string email2 { get; set; }

        public string workflowstatename { get; set; }

        /// <summary>
        /// An unknown or null contacttype gives PERSON, matching the fallback of the icon and the
        /// label.
        /// </summary>
        public ContactTypes ContactType
        {
            get
            {
                switch (contacttype) {
                    case "organisation":
                        return ContactTypes.ORGANISATION;
                    default:
                        return ContactTypes.PERSON;
                }
            }
        }

        /// <summary>
        /// Starts from contactname and appends the street, then "zip city", then state, then
        /// country, each only when non-blank. A comma without a space goes in only when text
        /// already precedes it. For example, contactname "Office", street "Main St 1", zip "12345"
        /// and city "Town", with blank state and country, give "Office,Main St 1,12345 Town".
        /// Street, state and country must not be null because each is trimmed.
        /// </summary>
        public string GetAddress()
        {
            string address = this.contactname;
            if (this.address_postal_street.Trim() != "")
            {
                if (address.Trim() != "") address += ",";
                address += this.address_postal_street;
            }
            // Zip and city are joined with one space and trimmed together, so either may be empty;
            // an empty zip and city "Town" give "Town".
            string strzeipcity = (this.address_postal_zipcode + " " + this.address_postal_city).Trim();
            if (strzeipcity.Trim() != "")
            {
                if (address.Trim() != "") address += ",";
                address += strzeipcity;
            }
            if (this.address_postal_state.Trim() != "")
            {
                if (address.Trim() != "") address += ",";
                address += this.address_postal_state;
            }
            if (this.address_postal_country.Trim() != "")
            {
                if (address.Trim() != "") address += ",";
                address += this.address_postal_country;
            }
            return address;
        }
    }
}
