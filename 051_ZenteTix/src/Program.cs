namespace ZenteTix;

/// <summary>
/// Holds only an empty constructor.
/// </summary>
public class Program
{
    /// <summary>Initializes a new instance of the <see cref="Program"/> class.</summary>
    public Program()
    {        
    }
}
