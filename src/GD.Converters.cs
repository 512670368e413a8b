using System;
using System.Collections.Generic;

/// <summary>
/// String converters between the server's / master data's type strings and the client enums:
/// GD.X.toStr(enum) and GD.X.toEnum(string). The strings are the enum member names, except where a
/// member had to be renamed in C# (QuestType.event_quest is "event").
/// </summary>
public partial class GD
{
	public class EnumString<T> where T : struct
	{
		static Dictionary<string, T> fromString;

		public static string toStr(T value)
		{
			return value.ToString();
		}

		/// <summary>
		/// An unknown or empty string gives the enum's default (first) value.
		/// </summary>
		public static T toEnum(string str)
		{
			if (fromString == null)
			{
				fromString = new Dictionary<string, T>();
				foreach (T value in Enum.GetValues(typeof(T)))
					fromString[toStr(value)] = value;
			}

			T result;
			if (str != null && fromString.TryGetValue(str, out result))
				return result;
			return default(T);
		}
	}

	public class ContentType : EnumString<global::ContentType> { }

	public class QuestType
	{
		// event is a C# keyword, hence the enum member event_quest for the type "event".
		const string eventType = "event";

		public static string toStr(global::QuestType value)
		{
			return value == global::QuestType.event_quest ? eventType : value.ToString();
		}

		public static global::QuestType toEnum(string str)
		{
			return str == eventType ? global::QuestType.event_quest : EnumString<global::QuestType>.toEnum(str);
		}
	}

	public class ShopType : EnumString<global::ShopType> { }
	public class VipShopType : EnumString<VipShopMenu> { }
	public class MissionContentsType : EnumString<global::MissionContentsType> { }
	public class MissionPeriodType : EnumString<global::MissionPeriodType> { }
	public class FacilityEffectType : EnumString<global::FacilityEffectType> { }
	public class Equipment_Buff_Stat : EnumString<global::Equipment_Buff_Stat> { }
	public class Buff_Status_Type : EnumString<global::Buff_Status_Type> { }
	public class ItemCategory : EnumString<Item_Category> { }
	public class ItemEffectType : EnumString<Item_EffectType> { }
}
