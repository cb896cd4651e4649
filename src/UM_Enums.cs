/// <summary>
/// Enumerations for collection scope, connection state, ad engines, time spans, dialog and purchase
/// outcomes, and ad placement.
/// </summary>
public enum UM_CollectionType {
	GLOBAL = 1,
	FRIENDS = 0
};


/// <summary>
/// UNDEFINED is 0, the default of an unset field.
/// </summary>
public enum UM_ConnectionState {
	UNDEFINED,
	CONNECTING,
	CONNECTED,
	DISCONNECTED
};


public enum UM_IOSAdEngineOprions {
	iAdAppNetwork = 0,
	GoogleMobileAd = 1,
};

public enum UM_TimeSpan {
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
};

public enum UM_WP8AdEngineOprions  {
    GoogleMobileAd = 0
};

public enum WP8DialogResult {	
	YES, 
	NO,
	RATED,
	REMIND,
	DECLINED
};


public enum WP8PurchaseCodes {	
	SUCCSES,
	CANCELED,
	ERROR,
	PURCHASED
};

public enum WP8PurchaseProductType {
	Consumable,
	Durable
};

public enum iAdGravity {
	TOP,
	BOTTOM
};
