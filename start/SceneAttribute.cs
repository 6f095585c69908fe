// Marks a static method of the start as the builder of a scene: [Scene("Game")] static void Build() { ... }
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class SceneAttribute : Attribute
{
    public string Name { get; private set; }
    // build index order: lower first, then by name
    public int Index { get; set; } = 100;

    public SceneAttribute(string name) { Name = name; }
}
