/*
 * Marker property attribute with no members; it carries no data itself.
 */
namespace SubjectNerd.Utilities
{
    public class EditScriptableAttribute : UnityEngine.PropertyAttribute { }
}
