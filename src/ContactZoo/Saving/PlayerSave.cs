/*
 * Holds the per-mode player record for XML saving: money, four upgrade levels starting at 0, and a
 * map from helper ID to whether that helper is bought.
 */
using System.Xml.Serialization;

namespace ContactZoo.Saving
{
    [XmlType("PlayerSave")]
    public class PlayerSave
    {
        public PlayerSave()
        {
            Money = 0;
            SpeedLevel = 0;
            MoneyLevel = 0;
            MoodLevel = 0;
            ServiceLevel = 0;
            // SaveManager treats a helper as bought only when its ID is present with the value
            // true.
            Helpers = new XmlSerializableDictionary<string, bool>();
        }
        public int Money { get; set; }
        public int SpeedLevel { get; set; }
        public int MoneyLevel { get; set; }
        public int MoodLevel { get; set; }
        public int ServiceLevel { get; set; }
        public XmlSerializableDictionary<string, bool> Helpers { get; set; }
    }
}
