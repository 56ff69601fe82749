/*
 * A tutorial step that is shown or hidden through one boolean.
 */
namespace ContactZoo.Tutorial
{
    public interface ITutorialStep
    {
        void Toggle(bool show);
    }
}
