// Stand-in for the instrument's hidden-string table: it decodes nothing and returns an opaque
// token for each id (its digits). InstrumentForm.resx uses these tokens as its keys.
using System;

internal static class StringLookup
{
    public static string bq(int id)
    {
        return Math.Abs((long)id).ToString();
    }
}
