/*
 * Storage abstraction that loads and saves a whole SaveData object.
 */
namespace ContactZoo.Saving
{
    public interface ISaveProvider
    {
        SaveData Load();
        void Save(SaveData saveFile);
    }
}
