namespace SubjectNerd.Utilities
{
    /// <summary>
    /// Carries no data. Editor code draws a list field marked with it as a reorderable list.
    /// </summary>
    public class ReorderableAttribute : UnityEngine.PropertyAttribute { }
}
