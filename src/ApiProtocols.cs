/*
 * Declares serializable response types for server API calls. Each RD class closes the generic
 * ResponseDefault over one payload type, and each api class wraps that RD type in a single public
 * field named result. A JSON object with a "result" key can therefore be mapped onto the api class
 * by field name, as LitJson's mapper and Unity's JsonUtility do with public fields. The classes
 * hold only data and no behaviour, so adding an endpoint means adding one more RD class and its
 * api wrapper in the same pattern.
 */
using System;
using UnityEngine;
using LitJson;


// ---------------------------------------------------------------------------
// Player_GetGuestProfile
// ---------------------------------------------------------------------------
[Serializable]
public class RDPlayerGetGuestProfile : ResponseDefault<Player_GetGuestProfile> { }

// ---------------------------------------------------------------------------
// Unit_ConvertFragment
// ---------------------------------------------------------------------------
[Serializable]
public class RDUnitConvertFragment : ResponseDefault<Unit_ConvertFragment> { }
/// <summary>
/// [Serializable] lets Unity's own serializer handle the wrapper as well as the RD type it holds;
/// without it, JsonUtility would skip this class when it is used as a nested field.
/// </summary>
[Serializable]
public class apiUnitConvertFragment {
	/// <summary>
	/// Stays null until a deserializer assigns it, so a reply with no "result" key leaves it null
	/// and readers must check before use.
	/// </summary>
	public RDUnitConvertFragment result;
}

// ---------------------------------------------------------------------------
// Purchase_GoogleComplete
// ---------------------------------------------------------------------------
[Serializable]
public class RDPurchaseGoogleComplete : ResponseDefault<Purchase_GoogleComplete> { }
/// <summary>
/// Wrapper for the Google purchase completion reply; it has the same single-field shape as every
/// other api class here.
/// </summary>
[Serializable]
public class apiPurchaseGoogleComplete {
	/// <summary>
	/// The field name must match the JSON key exactly, because mapping is by name; renaming it to
	/// anything other than result would leave it unfilled.
	/// </summary>
	public RDPurchaseGoogleComplete result;
}

// ---------------------------------------------------------------------------
// Purchase_AppleComplete
// ---------------------------------------------------------------------------
[Serializable]
public class RDPurchaseAppleComplete : ResponseDefault<Purchase_AppleComplete> { }
[Serializable]
public class apiPurchaseAppleComplete {
	public RDPurchaseAppleComplete result;
}

// ---------------------------------------------------------------------------
// SpecialShop_BuyShopItem
// ---------------------------------------------------------------------------
[Serializable]
public class RDSpecialShopBuyShopItem : ResponseDefault<SpecialShop_BuyShopItem> { }
/// <summary>
/// Only the wrapper and its RD type live here; the payload type SpecialShop_BuyShopItem is declared
/// elsewhere and decides which fields the reply can carry.
/// </summary>
[Serializable]
public class apiSpecialShopBuyShopItem {
	public RDSpecialShopBuyShopItem result;
}

// ---------------------------------------------------------------------------
// SpecialShop_GetShopListObjects
// ---------------------------------------------------------------------------
[Serializable]
public class RDSpecialShopGetShopListObjects : ResponseDefault<SpecialShop_GetShopListObjects> { }
/// <summary>
/// The list-objects and objects replies for the special shop use separate RD types, so each can be
/// deserialized with its own payload shape.
/// </summary>
[Serializable]
public class apiSpecialShopGetShopListObjects {
	public RDSpecialShopGetShopListObjects result;
}

// ---------------------------------------------------------------------------
// SpecialShop_GetShopObjects
// ---------------------------------------------------------------------------
[Serializable]
public class RDSpecialShopGetShopObjects : ResponseDefault<SpecialShop_GetShopObjects> { }
[Serializable]
public class apiSpecialShopGetShopObjects {
	public RDSpecialShopGetShopObjects result;
}

// ---------------------------------------------------------------------------
// Privacy_PolicyView
// ---------------------------------------------------------------------------
[Serializable]
public class RDPrivacyPolicyView : ResponseDefault<Privacy_PolicyView> { }
/// <summary>
/// Holds the reply for a privacy policy view request; the payload type, not this wrapper, defines
/// its contents.
/// </summary>
[Serializable]
public class apiPrivacyPolicyView {
	public RDPrivacyPolicyView result;
}

// ---------------------------------------------------------------------------
// DataLogin_Twitter
// ---------------------------------------------------------------------------
[Serializable]
public class RDDataLoginTwitter : ResponseDefault<DataLogin_Twitter> { }
/// <summary>
/// The Twitter login and callback replies get separate wrappers, even though each wrapper only
/// nests a different ResponseDefault specialization.
/// </summary>
[Serializable]
public class apiDataLoginTwitter {
	public RDDataLoginTwitter result;
}

// ---------------------------------------------------------------------------
// DataCallback_Twitter
// ---------------------------------------------------------------------------
[Serializable]
public class RDDataCallbackTwitter : ResponseDefault<DataCallback_Twitter> { }
[Serializable]
public class apiDataCallbackTwitter {
	public RDDataCallbackTwitter result;
}

// ---------------------------------------------------------------------------
// DataCallback_Facebook
// ---------------------------------------------------------------------------
[Serializable]
public class RDDataCallbackFacebook : ResponseDefault<DataCallback_Facebook> { }
[Serializable]
public class apiDataCallbackFacebook {
	public RDDataCallbackFacebook result;
}

// ---------------------------------------------------------------------------
// Data_Link
// ---------------------------------------------------------------------------
[Serializable]
public class RDDataLink : ResponseDefault<Data_Link> { }
/// <summary>
/// The data-link reply follows the same result-field pattern, so code that reads result works the
/// same way as for the other wrappers.
/// </summary>
[Serializable]
public class apiDataLink {
	public RDDataLink result;
}

// ---------------------------------------------------------------------------
// Inquiry_Send
// ---------------------------------------------------------------------------
[Serializable]
public class RDInquirySend : ResponseDefault<Inquiry_Send> { }
[Serializable]
public class apiInquirySend {
	public RDInquirySend result;
}

// ---------------------------------------------------------------------------
// Unit_GetUnitMasters
// ---------------------------------------------------------------------------
[Serializable]
public class RDUnitGetUnitMasters : ResponseDefault<Unit_GetUnitMasters> { }
[Serializable]
public class apiUnitGetUnitMasters {
	public RDUnitGetUnitMasters result;
}

// ---------------------------------------------------------------------------
// Boot_Version
// ---------------------------------------------------------------------------
[Serializable]
public class RDBootVersion : ResponseDefault<Boot_Version> { }
/// <summary>
/// Wrapper for the boot-time version reply; like the others it has no default value, so result is
/// null on a freshly constructed instance.
/// </summary>
[Serializable]
public class apiBootVersion {
	public RDBootVersion result;
}

// ---------------------------------------------------------------------------
// Player_UpdateBirthday
// ---------------------------------------------------------------------------
[Serializable]
public class RDPlayerUpdateBirthday : ResponseDefault<Player_UpdateBirthday> { }
[Serializable]
public class apiPlayerUpdateBirthday {
	public RDPlayerUpdateBirthday result;
}

// ---------------------------------------------------------------------------
// Purchase_AgeLimit
// ---------------------------------------------------------------------------
[Serializable]
public class RDPurchaseAgeLimit : ResponseDefault<Purchase_AgeLimit> { }
/// <summary>
/// Wrapper for the purchase age-limit reply; it is separate from the birthday update wrapper above
/// because each nests its own payload type.
/// </summary>
[Serializable]
public class apiPurchaseAgeLimit {
	public RDPurchaseAgeLimit result;
}

// ---------------------------------------------------------------------------
// Quest_RecoveryLimitCount
// ---------------------------------------------------------------------------
[Serializable]
public class RDQuestRecoveryLimitCount : ResponseDefault<Quest_RecoveryLimitCount> { }
[Serializable]
public class apiQuestRecoveryLimitCount {
	public RDQuestRecoveryLimitCount result;
}

// ---------------------------------------------------------------------------
// Unit_UpdateTotalPower
// ---------------------------------------------------------------------------
[Serializable]
public class RDUnitUpdateTotalPower : ResponseDefault<Unit_UpdateTotalPower> { }
[Serializable]
public class apiUnitUpdateTotalPower {
	public RDUnitUpdateTotalPower result;
}

// ---------------------------------------------------------------------------
// Home_Badge
// ---------------------------------------------------------------------------
[Serializable]
public class RDHomeBadge : ResponseDefault<Home_Badge> { }
[Serializable]
public class apiHomeBadge {
	public RDHomeBadge result;
}

// ---------------------------------------------------------------------------
// Boot_AllDownload
// ---------------------------------------------------------------------------
[Serializable]
public class RDBootAllDownload : ResponseDefault<Boot_AllDownload> { }
/// <summary>
/// Wrapper for the boot all-download reply; its content depends entirely on the Boot_AllDownload
/// payload type.
/// </summary>
[Serializable]
public class apiBootAllDownload {
	public RDBootAllDownload result;
}

// ---------------------------------------------------------------------------
// Data_Code
// ---------------------------------------------------------------------------
[Serializable]
public class RDDataCode : ResponseDefault<Data_Code> { }
/// <summary>
/// Data_Code, Data_Confirm and Data_Connect each get their own wrapper so the three replies can
/// differ in shape.
/// </summary>
[Serializable]
public class apiDataCode {
	public RDDataCode result;
}

// ---------------------------------------------------------------------------
// Data_Confirm
// ---------------------------------------------------------------------------
[Serializable]
public class RDDataConfirm : ResponseDefault<Data_Confirm> { }
[Serializable]
public class apiDataConfirm {
	public RDDataConfirm result;
}

// ---------------------------------------------------------------------------
// Data_Connect
// ---------------------------------------------------------------------------
[Serializable]
public class RDDataConnect : ResponseDefault<Data_Connect> { }
[Serializable]
public class apiDataConnect {
	public RDDataConnect result;
}

// ---------------------------------------------------------------------------
// UnitSetEquipments
// ---------------------------------------------------------------------------
[Serializable]
public class RDUnitSetEquipments : ResponseDefault<UnitSetEquipments> { }
/// <summary>
/// Unlike the other payloads, UnitSetEquipments and UnitDetachEquipments have no underscore in
/// their names; these two wrappers refer to them as written.
/// </summary>
[Serializable]
public class apiUnitSetEquipments {
	public RDUnitSetEquipments result;
}

// ---------------------------------------------------------------------------
// UnitDetachEquipments
// ---------------------------------------------------------------------------
[Serializable]
public class RDUnitDetachEquipments : ResponseDefault<UnitDetachEquipments> { }
[Serializable]
public class apiUnitDetachEquipments {
	/// <summary>
	/// Mirrors the set-equipments wrapper, with a different payload type in the same result-field
	/// shape.
	/// </summary>
	public RDUnitDetachEquipments result;
}
