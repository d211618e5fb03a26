/// <summary>
/// Declares one prefab name, New_Prefab, which is 0 and the default value.
/// </summary>
public enum EnumPrefabs {
New_Prefab
}
