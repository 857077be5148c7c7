/*
 * Holds fixed string identifiers for purchases as compile-time constants, so callers refer to each
 * one by name rather than repeating the literal text.
 */
using UnityEngine;


public class PurchaseID {
	public const string OneLootbox = "onelootbox.noads.usa";
	public const string FiveLootbox = "fivelootbox.noads.usa";
	public const string TenLootbox = "tenlootbox.noads.usa";
	public const string TwentyLootbox = "twentylootbox.noads.usa";
	public const string FiftyLootbox = "fiftylootbox.noads.usa";
	public const string EightyLootbox = "eightylootbox.noads.usa";
	/// <summary>
	/// Being const, these values are copied into any code that references them.
	/// </summary>
	public const string License = "starlostlicense";
	public const string OneMillionRU = "starlost.ru.pack1";
	public const string TenMillionRU = "starlost.ru.pack2";
}
