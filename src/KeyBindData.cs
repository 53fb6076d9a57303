public class KeyBindData
{
  public readonly KeyBind Bind;
  public readonly string Name;
  public readonly string Description;

  //Registry of every key bind that exists
  private static readonly KeyBindData[] internalArray = new KeyBindData[(int)KeyBind.MAX_KEYBIND];

  /// <summary>
  /// Immediately call this upon loading in order to load all information about key binds into memory.
  /// </summary>
  public static void Initialize()
  {
    // This assumes KeyBind values are contiguous from None; a gap would produce data for a value
    // that has no name.
    for (KeyBind bind = KeyBind.None; bind < KeyBind.MAX_KEYBIND; bind++)
    {
      internalArray[(int)bind] = new KeyBindData(bind);
    }
  }

  //Safe way to get key bind data whenever we need it
  public static KeyBindData GetDataForBind(KeyBind Bind)
  {
    // An out-of-range bind throws, and a call made before Initialize returns null.
    return internalArray[(int)Bind];
  }

  public KeyBindData(KeyBind Bind)
  {
    this.Bind = Bind;
    if (Bind == KeyBind.None)
    {
      this.Name = string.Empty;
      this.Description = string.Empty;
    }
    else
    {
      string keyString = Bind.ToString();
      // Text from "_UKB" on is dropped, so these variants share the translation of their base
      // bind.
      int indexOf = keyString.IndexOf("_UKB");
      string translationString;
      if (indexOf >= 0)
        translationString = keyString.Substring(0, indexOf);
      else
        translationString = keyString;
      this.Name = Language.Current.GetValueOnce("KeyBind_Name_" + translationString);
      this.Description = Language.Current.GetValueOnce("KeyBind_Description_" + translationString);
    }
  }
}
