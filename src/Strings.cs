/*
 * Non-generic wrappers, marked Serializable, so Unity can store item category, class and id enums
 * as serialized fields.
 */
using Utility.Serialization;

[System.Serializable]
public class StringSerializedItemCategory : StringSerializedEnum<ItemCategory> {}

[System.Serializable]
public class StringSerializedItemClass : StringSerializedEnum<ItemClass> {}

[System.Serializable]
public class StringSerializedItemId : StringSerializedEnum<ItemId> {}
