/*
 * Holds the player's stats as static fields, so every STATUS subclass shares one set that outlives
 * scene loads; INIT_STATUS restores the starting values.
 */
using UnityEngine;

namespace STA {
public class STATUS : INVITA.INPUTVITA
{
	public static int LV = 0;
	public static int XP = 0;
	public static int NXP = 0;
	public static int HP = 0;
	public static int HP_TOTAL = 0;
	public static int ENEMY_KILL = 0;
	public static float MP = 0;
	public static float MP_TOTAL = 0;
	public static float TEMPO;
	public static int POWER_MAGIC;

	public static void INIT_STATUS()
	{
		LV = 1;
		XP = 0;
		NXP = 100;
		HP_TOTAL = 100;
		MP_TOTAL = 80;
		HP = HP_TOTAL;
		MP = MP_TOTAL;
		POWER_MAGIC = 23;
	}
}
}
