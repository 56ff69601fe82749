/*
 * Describes one station's saved state by ID: whether it is upgraded, and whether its additional
 * part is bought and upgraded.
 */
using System.Xml.Serialization;

namespace ContactZoo.Saving
{
    [XmlType("StationSave")]
    public class StationSave
    {
        /// <summary>
        /// Parameterless constructor for XmlSerializer.
        /// </summary>
        public StationSave() { }

        public string ID { get; set; }

        public bool IsUpgraded { get; set; }
        
        public bool IsAdditionalBuyed { get; set; }

        public bool IsAdditionalUpgraded { get; set; }
    }
}
