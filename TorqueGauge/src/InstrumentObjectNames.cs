/// <summary>The names of the elements in MainForm's InstrumentationStream (MainForm.resx).</summary>
public static class InstrumentObjectNames
{
    /// <summary>
    /// Each constant's value is its own name, so the stream's elements must carry exactly these
    /// names for lookups by name to reach them.
    /// </summary>
    public const string DIV_SCALE = "DIV_SCALE";
    public const string HDG_SLIDER = "HDG_SLIDER";
    public const string BEZEL_GROUP = "BEZEL_GROUP";
    public const string HSI_SLIDER = "HSI_SLIDER";
    public const string LED_SLIDER = "LED_SLIDER";
    public const string MINI_HEADING_JOINT = "MINI_HEADING_JOINT";
    public const string HDG_MODE_SLIDER = "HDG_MODE_SLIDER";
    public const string GRP_NIGHT_GREY = "GRP_NIGHT_GREY";
    public const string GRP_NIGHT_GREEN = "GRP_NIGHT_GREEN";
}
