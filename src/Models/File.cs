/*
 * XML shapes for a list of files under the filelist element of a data root, each file carrying
 * only a guid and a name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("data")]
    [XmlInclude(typeof(File))]

    public class FileList
    {
        [XmlArray("filelist")]
        [XmlArrayItem("file")]
        public List< File> Files { get; set; }

        public FileList() { }

    }

    [Serializable]
    [XmlRoot("file")]
    public class File
    {
        public string guid { get; set; }

        public string name { get; set; }
        public File() { }
    }
}
