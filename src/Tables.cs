// Placeholder for ConstantTable and StringTable, the tables in which this plug-in hides its
// constants and strings. Their contents are not decoded here: each returns the key it is given,
// ConstantTable as the number itself and StringTable as its text.

internal static class ConstantTable
{
  internal static int Get(int key)
  {
    return key;
  }
}

internal static class StringTable
{
  internal static string Get(int key)
  {
    return key.ToString();
  }
}
