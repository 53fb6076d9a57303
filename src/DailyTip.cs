/// <summary>
/// Builds a static, shuffled list of tips from the current language's tip dictionary, once per
/// process, and pulls a link out of each tip's text. Initialize must run before ListOfAll is read,
/// and it always leaves at least one entry.
/// </summary>
public class DailyTip
{
  public string Text = string.Empty;
  public string Hyperlink = string.Empty;

  public static System.Collections.Generic.List<DailyTip> ListOfAll = new System.Collections.Generic.List<DailyTip>();

  public DailyTip(string Text)
  {
    this.Text = Text;
    int index = this.Text.IndexOf("http://", System.StringComparison.OrdinalIgnoreCase);
    if (index > 0)
    {
      this.Hyperlink = this.Text.Substring(index);
    }
  }

  static bool HasInitialized = false;
  public static void Initialize()
  {
    if (HasInitialized)
      return;
    HasInitialized = true;
    
    foreach (string key in Language.CurrentTips.Dictionary.Keys)
    {
      ListOfAll.Add(new DailyTip(Language.CurrentTips.Dictionary[key]));
    }

    Configuration.Randomize<DailyTip>(ListOfAll, Configuration.NonSimRandom);
    Configuration.Randomize<DailyTip>(ListOfAll, Configuration.NonSimRandom);
    Configuration.Randomize<DailyTip>(ListOfAll, Configuration.NonSimRandom);
    if (ListOfAll.Count <= 0)
    {
      ListOfAll.Add(new DailyTip(string.Empty));
    }
  }
}
