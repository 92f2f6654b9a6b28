/// <summary>
/// A named value that a platform reads off a GameEvent, e.g. a counter or a type name.
/// </summary>
public class GameEventField
{
    public GameEventField(string name, object value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; private set; }

    public object Value { get; private set; }

    public override string ToString()
    {
        return Name + " : " + Value;
    }
}
