/*
 * XML shape for a contact list: a data root with a contactlist element whose contact children
 * deserialize into Contacts.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("data")]
    [XmlInclude(typeof(Contact))]

    public class ContactList
    {
        [XmlArray("contactlist")]
        [XmlArrayItem("contact")]
        public List<Contact> Contacts { get; set; }

        public ContactList() { }

    }
}
