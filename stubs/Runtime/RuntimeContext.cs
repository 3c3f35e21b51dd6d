// Stand-in for the platform's runtime information: a named runtime context.
namespace Sputnik.Runtime.Abstractions;

public class RuntimeContext(string name)
{
    public static RuntimeContext Public { get; } = new RuntimeContext("Public");

    public string Name { get; } = name;
}
