/// <summary>
/// The product's hidden string table, read by number. Its texts are stored hidden and are not in
/// the repository; they are not recovered here: each entry yields its own number as its text.
/// </summary>
public static class ResourceStrings
{
    public static string a(int id)
    {
        return "#" + id;
    }

    public static string Get(int id)
    {
        return a(id);
    }

    public static string GetString(int id)
    {
        return a(id);
    }
}
