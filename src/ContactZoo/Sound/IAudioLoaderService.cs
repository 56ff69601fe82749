/*
 * Loads and unloads sound banks identified only by a string name.
 */
namespace ContactZoo.Sound
{
    public interface IAudioLoaderService
    {
        void LoadBank(string name);
        void UnloadBank(string name);
    }
}
