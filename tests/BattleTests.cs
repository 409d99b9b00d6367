// Battle: damage applied through a monster's components lowers its HP by the damage less its defence (at least 1)
// and kills it at zero; the dead unit leaves the battle and its body goes back to the pool.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// a frame of the battle: the engine's, then the monsters' as BattleManager runs them
	static void Step()
	{
		EngineHost.Frame();
		UnitManager.instance.Update_Monster();
	}

	[Fact]
	public void DamageLessDefenceLowersHpAndKillsAtZero()
	{
		EngineHost.Reset();
		TableDataManager.instance.releaseTableData();
		var server = new GameServer.Player(Path.Combine(EngineHost.ResourcesRoot, "../../../stubs/GameServer/data"));
		foreach (var table in server.Tables.OrderBy(t => t.Key))
			TableDataManager.instance.loadData(table.Key, new Dictionary<string, object> { { "Value", table.Value } });
		// the program's scene, pointed at this machine (no server listens there: the battle needs none)
		Example.Program.Start("http://127.0.0.1:" + Play.FreePort());
		UserMain.instance.set_IntroUserData();
		UserMain.instance.optionData.LowOption = true;
		EngineHost.Frame();
		UIManager.instance.newUIMenu(UI_Type.GameUI, UI_InfoType.InGameUI);
		UnitManager.instance.init_UnitManager();

		// the goblin (table row 42) wearing the Bronze Ring (equipment row 65: defence 10); its body is its unit bundle's main asset
		UnitData data = new UnitData(1, 42);
		data.setEquipmentItem(EquipmentType.Ring, new EquipmentData(65));
		data.reset_UnitData();
		Assert.Equal(10, data.defence);
		UnitPoolData body = new UnitPoolData(42);
		body.obj = (GameObject)Object.Instantiate(Resources.Load(body.assetID.ToString()));
		UnitPoolManager.instance.unitList.Add(body);
		UnitController mon = UnitManager.instance.make_MonUnit(data, Vector3.zero, new Vector3(0f, 0f, -100f));
		Step();
		Assert.Equal(AIState.IDLE, mon.get_AIState());

		int hp = data.hp;
		mon.set_Damage(new DamageData(100, Att.NONE, false, null));
		Assert.Equal(hp - 90, data.hp);
		mon.set_Damage(new DamageData(5, Att.NONE, false, null));
		Assert.Equal(hp - 91, data.hp);
		Assert.True(mon.check_UnitLive());

		mon.set_Damage(new DamageData(data.hp + 10, Att.NONE, false, null));
		Assert.Equal(0, data.hp);
		Assert.False(mon.check_UnitLive());
		Assert.Equal(AIState.DIE, mon.get_AIState());

		for (int i = 0; i < 120 && UnitManager.instance.monUnitList.Contains(mon); i++)
			Step();
		Assert.DoesNotContain(mon, UnitManager.instance.monUnitList);
		Assert.False(body.isUse);
	}
}
