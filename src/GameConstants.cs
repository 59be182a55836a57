/// <summary>
/// Groups string identifiers for characters: four named roles, one rival racer id, and five bosses
/// whose ids carry their tier number, from 1 to 5.
/// </summary>
public class GameConstants {
	public const string CharMechanic = "mechanic";
	public const string CharAgent = "agent";
	public const string CharSeller = "seller";
	public const string CharDeliveryBoy = "delivery_boy";
	public const string CharInfluenceGuy = "rivalrace_1";

	public const string CharTier1Boss = "boss_1_docks";
	public const string CharTier2Boss = "boss_2_brooklyn";
	public const string CharTier3Boss = "boss_3_bridgezone";
	public const string CharTier4Boss = "boss_4_chinatown";
	public const string CharTier5Boss = "boss_5_vegas";
}
