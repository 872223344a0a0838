// An int kept XOR-ed with a random key in memory, so memory scanners do not find it; saved plain in SaveSystem.
public class EncodedInt
{
    private static readonly System.Random s_random = new System.Random();

    private readonly int m_key;
    private int m_encoded;

    public EncodedInt()
    {
        m_key = s_random.Next();
        m_encoded = m_key;
    }

    public int Value
    {
        get { return m_encoded ^ m_key; }
        set { m_encoded = value ^ m_key; }
    }

    public void load(string save_key, int default_value)
    {
        Value = SaveSystem.get_int(save_key, default_value);
    }

    public void save(string save_key)
    {
        SaveSystem.set_int(save_key, Value);
    }
}
