/// <summary>
/// Converts implicitly to bool: non-null is true, null is false.
/// </summary>
public class OldNullable
{
    public OldNullable()
    {
    }

    /// <summary>
    /// ReferenceEquals skips any overloaded == operator.
    /// </summary>
    public static implicit operator bool(OldNullable o) => !ReferenceEquals(o, null);
}
