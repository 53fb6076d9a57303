public static class AIEyeBehaviorTypeExtensionMethods
{
  /// <summary>
  /// Returns true when every flag set in Other is also set in this type
  /// </summary>
  public static bool Contains(this AIEyeBehaviorType Type, AIEyeBehaviorType Other)
  {
    // When Other is zero this is always true.
    return ((Type & Other) == Other);
  }
}
