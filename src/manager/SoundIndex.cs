// Sounds for SoundManager: BGM by name (below 2 from Resources "Sound/BGM/", else an asset), effects 101..1000 from "Sound/Fx/{value}".
public enum SoundIndex
{
	NONE, BGM_Main, BGM_Map, BGM_Battle, BGM_Pvp,
	menu_button_1 = 101, menu_over, menu_buy, menu_sell, equip, equip_success, equip_fail, gacha_start, gacha_success, gacha_fail,
	unit_start, unit_success1, unit_success2, in_start, in_ing, in_count, in_drop, in_success, in_fail, result_look, result_draw,
	result_levelup, voice_damage, MainUnitSkill,
}
