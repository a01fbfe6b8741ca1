/*
 * A label type with a name, a code, a view code and the label text used for containers.
 */
using System;

namespace CYDARA.Models
{
    [Serializable]
    public class Labeltype
    {
        public string LabeltypeName { get; set; }
        public string LabeltypeCode { get; set; }
        public string LabeltypeViewCode { get; set; }
        /// <summary>
        /// Default used only when the parameterless constructor runs and no value is assigned
        /// later.
        /// </summary>
        public string ContainerLabel { get; set; } = "Container";

        public Labeltype() { }

        /// <summary>
        /// The parameters come in the order code, viewcode, name, containerlabel, not in the order
        /// of the properties.
        /// </summary>
        public Labeltype(string code, string viewcode, string name, string containerlabel)
        {
            LabeltypeName = name;
            LabeltypeCode = code;
            ContainerLabel = containerlabel;
            LabeltypeViewCode = viewcode;
        }
    }
}
