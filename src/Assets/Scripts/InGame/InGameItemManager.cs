using System;
using System.Collections.Generic;
using UnityEngine;

public class InGameItemManager : MonoBehaviour {
	/// <summary>
	/// Backs an instance property but is static, so a value set through any instance changes the
	/// counting duration for every counter in update_NumCountAni.
	/// </summary>
	private static float m_fCountingAniTime = 0.5f;
	public float countingAniTime{
		get{return m_fCountingAniTime;}
		set{m_fCountingAniTime = value;}
	}

	private static InGameItemManager itemMain;

	/// <summary>
	/// Finds the scene's manager on first access and calls Awake by hand so the lists already
	/// exist; the m_bAwake flag stops the engine's own later Awake call from rebuilding them.
	/// </summary>
	public static InGameItemManager instance {
		get {
			if(itemMain == null) {
				itemMain = FindObjectOfType(typeof(InGameItemManager)) as InGameItemManager;
				if(itemMain != null) {
					itemMain.Awake();
				}
			}
			return itemMain;
		}
	}

	private int m_nGoldNum; // 줍는 골드 수
	/// <summary>
	/// Each counter keeps three values: the real total (m_nGoldNum), the value currently shown
	/// (m_nAniGoldNum), and the value the running count started from (m_nPreGoldNum).
	/// </summary>
	private int m_nAniGoldNum;
	private int m_nPreGoldNum;
	private bool m_bPlayDrop;
	protected bool m_bAwake;
	private UnityEngine.Object m_pUnitItem;
	private UnityEngine.Object m_pGoldItem;
	private UnityEngine.Object m_pCardItem;

	public int goldNum{
		get{return m_nGoldNum;}
		set{m_nGoldNum = value;}
	}
	public int aniGoldNum{
		get{return m_nAniGoldNum;}
		set{m_nAniGoldNum = value;}
	}
	public int preGoldNum{
		get{return m_nPreGoldNum;}
		set{m_nPreGoldNum = value;}
	}
	private bool bGoldAni;
	private float m_fGoldAniTime;
	public float goldAniTime{
		get{return m_fGoldAniTime;}
		set{m_fGoldAniTime = value;}
	}
	
	private int m_nBoxNum; // 줍는 유닛박스 상자 수
	private int m_nAniBoxNum;
	private int m_nPreBoxNum;
	private bool bBoxAni;
	private float m_fBoxAniTime;
	public int boxNum{
		get{return m_nBoxNum;}
		set{m_nBoxNum = value;}
	}
	public int aniBoxNum{
		get{return m_nAniBoxNum;}
		set{m_nAniBoxNum = value;}
	}
	public int preBoxNum{
		get{return m_nPreBoxNum;}
		set{m_nPreBoxNum = value;}
	}
	public float boxAniTime{
		get{return m_fBoxAniTime;}
		set{m_fBoxAniTime = value;}
	}

	//웨이브 퍼 녹이기
	public int wavePerNum;
	public int aniWavePerNum;
	private int preWavePerNum;
	private bool bWavePerAni;
	private float wavePerAniTime;

	// Manager To GameObject
	private List<InGameItemControl> m_ItemList;
	public List<InGameItemControl> itemList{
		get{return m_ItemList;}
		set{m_ItemList = value;}
	}

	// BossItem List
	private List<InGameItemControl> m_BossItemList;
	public List<InGameItemControl> bossItemList{
		get{return m_BossItemList;}
		set{m_BossItemList = value;}
	}

	/// <summary>
	/// Holds drops waiting to be spawned, in order. It is created in Start, so the queuing methods
	/// and ReleaseIngameItem need Start to have run first.
	/// </summary>
	private List<WaitItemData> waitItemList;// 보상받기 까지의 딜레이

	public bool bPlayDrop{
		get{return m_bPlayDrop;}
		set{m_bPlayDrop = value;}
	}

	// 아이템 튀어나오기 관련
	private float m_fDelayTime;			// 캐릭 죽고나서 딜레이 시간
	private float m_fWaitTime;			// 각 아이템씩 나오는 딜레이 시간
	private float m_fDropTime;			// 현재 까지의 나온 시간
	
	public float delayTime{
		get{return m_fDelayTime;}
		set{m_fDelayTime = value;}
	}
	public float waitTime{
		get{return m_fWaitTime;}
		set{m_fWaitTime = value;}
	}
	public float dropTime{
		get{return m_fDropTime;}
		set{m_fDropTime = value;}
	}

	/////////////////////////////////////		

	void Awake() {
		if(m_bAwake) {
			return;
		}
		m_bAwake = true;

		itemMain = this;
		itemList = new List<InGameItemControl>();
		m_BossItemList = new List<InGameItemControl>();
	}

	// Use this for initialization
	void Start () {
		// make_InGameItem instantiates these prefabs, so spawning also depends on Start having
		// run.
		setLoadItemObject();
		waitItemList = new List<WaitItemData>();
	}

	/// <summary>
	/// Zeroes the totals and counters but leaves the live item lists and the wait queue as they
	/// are; the UI text is not refreshed here.
	/// </summary>
	public void init(){
		wavePerNum = 0;
		m_nBoxNum = 0;
		m_nAniBoxNum = 0;
		m_nPreBoxNum = 0;
		m_nGoldNum = 0;
		m_nAniGoldNum = 0;
		m_nPreGoldNum = 0;
		bPlayDrop = false;
		bGoldAni = false;
		bBoxAni = false;
		bWavePerAni = false;
		wavePerNum = 0;
		aniWavePerNum = 0;
		preWavePerNum = 0;
	}

	public void add_Gold(int addNum){
		// If a count animation is still running, the new count starts from the value on screen
		// rather than the old total, so the number never jumps back. Example: the total is 150 and
		// the screen shows 130; adding 20 starts a new count from 130 to 170.
		preGoldNum = bGoldAni ? aniGoldNum : goldNum;
		bGoldAni = true;
		goldNum += addNum;
		goldAniTime = 0f;
	}

	public void add_Box(int addNum){
		preBoxNum = bBoxAni ? aniBoxNum : boxNum;
		bBoxAni = true;
		boxNum +=addNum;
		boxAniTime = 0f;
	}

	public void add_WavePer(int addNum){
		// Uses the same restart rule as gold, but the argument becomes the new target instead of
		// being added to it.
		preWavePerNum = bWavePerAni ? aniWavePerNum : wavePerNum;
		bWavePerAni = true;
		wavePerNum = addNum;
		wavePerAniTime = 0f;
	}

	public void ReleaseIngameItem(){
		// Clears both live lists. remove_InGameItem also empties the wait queue, so drops that
		// have not spawned yet are dropped too.
		remove_InGameItem();
		remove_BossInGameItem();
	}

	// 화면에 존재하는 ingameitem 에셋들 destory
	private void remove_InGameItem(){
		foreach(InGameItemControl item in itemList){
			item.ItemDestory();
		}

		waitItemList.Clear();
		itemList.Clear();
	}

	private void remove_BossInGameItem(){
		foreach(InGameItemControl item in bossItemList){
			item.ItemDestory();
		}
		bossItemList.Clear();
		
	}

	// 아이템 획득
	public void get_Item(ItemData itemData){
		// Gold credits value times multiplyNum to both the counter and GameData.getGoldNum. Unit
		// and Enchant each add multiplyNum boxes whatever their itemValue. Other types are logged
		// and nothing is credited.
		switch(itemData.itemType){
		case ItemType.Gold:
			add_Gold(itemData.itemValue * itemData.multiplyNum);
			GameData.getGoldNum += itemData.itemValue * itemData.multiplyNum;
			SoundManager.instance.playFxSound(SoundIndex.in_count);
			break;
		case ItemType.Unit:
		case ItemType.Enchant:
			add_Box(1 * itemData.multiplyNum);    
            SoundManager.instance.playFxSound(SoundIndex.in_count);
			break;
		default:
			Debug.LogError("Unknown ItemType:" + itemData.itemType);
			return;
		}
	}
	
	public void set_RemoveAndGetItem(InGameItemControl item){
		// Credits the item while its data is still reachable, and only then removes it from
		// itemList and destroys it.
		get_Item(item.itemData);

        if (item.itemData.itemType != ItemType.Gold) // 골드는 인게임 아이템창에 보여주지 않음.
			BattleManager.instance.inGameGetItemList.Add(item.itemData);
		
		UIManager.instance.m_pGameUI.getItemEffect(item.itemData.itemType);
		itemList.Remove(item);
		item.ItemDestory();
	}
		
	private int get_GoldItemNum(int goldNum){
		// Returns how many gold pieces a gold total is split into: 10 below 2000, 15 from 2000, 30
		// from 5000, and 50 from 100000.
		int itemCount = 10;

		if(goldNum >= 100000){
			itemCount = 50;
		}else if(goldNum >= 5000){
			itemCount = 30;
		}else if(goldNum >= 2000){
			itemCount = 15;
		}

		return itemCount;
	}

	/* 대기 아이템 리스트(WaitItemData)에 아이템을 추가하는 함수
	 * @brief 골드는 여러 개로 나누고 나머지 아이템 사이사이에 섞어서 리스트에 담습니다.
	 *        리스트에 담긴 아이템은 Update()에서 일정 간격마다 하나씩 프리팹으로 생성됩니다.
     */
	public void set_GoblinDropItem(ItemData[] itemArr, Vector3 startPos, Vector3 dropPos, float fallTime, float _delayTime, bool bBoss){
		// Only gold itemValue is summed; multiplyNum is not read here. Non-gold items keep their
		// original order in tempList.
		int totalGoldVal = 0;
		int goldCnt = 0;
		
		List<ItemData> tempList = new List<ItemData>();
		for(int i=0; i<itemArr.Length; i++){
			if(itemArr[i].itemType == ItemType.Gold){
				totalGoldVal += itemArr[i].itemValue;
				goldCnt++;
			}else{
				tempList.Add(itemArr[i]); 
			}
		}
		
		int goldItemCnt = get_GoldItemNum(totalGoldVal);
		
		// Worked example: 2345 gold gives 15 pieces of 2345/15 = 156. The remainder is 2345 - 2340
		// = 5, so a sixteenth piece worth 5 is appended. With no gold at all, ten pieces of value
		// 0 are still made.
		int subGold = totalGoldVal / goldItemCnt;
		int goldVal = totalGoldVal - subGold * goldItemCnt;
		
		if(goldVal != 0){
			goldItemCnt++;
		}
		
		ItemData[] goldItemArr = new ItemData[goldItemCnt];
		for(int i=0; i<goldItemCnt; i++){
			int tempVal = subGold;
			
			if(i == (goldItemCnt-1) && goldVal != 0){
				tempVal = goldVal;
			}
			goldItemArr[i] = new ItemData(ItemType.Gold, tempVal);
		}

		// New entries are appended to the existing queue, and this delayTime applies from now to
		// everything still queued.
		delayTime = _delayTime;
		bPlayDrop = true;
		
		int tempItemCnt = tempList.Count;
		int totalItemCnt = tempItemCnt + goldItemCnt;
		
		// Spreads all drops over about two seconds after the delay. For example, 16 gold pieces
		// plus 2 other items make 18 entries, one every 2/18 ≈ 0.11 s.
		waitTime = 2.0f / totalItemCnt;
		int itemInterval = 0;
		if(tempItemCnt > 0){
			// Sets the spacing of non-gold items among the gold. With 18 entries and 2 items it is
			// 18/2 - 1 = 8.
			itemInterval = totalItemCnt / tempItemCnt - 1;
		}
		
		int itemIdx=0;
		int goldIdx=0;
		
		for(int k=0; k<totalItemCnt; k++){
			// A non-gold item goes in at slot k = interval × (its index + 1), or in any slot once
			// the gold has run out; otherwise the next gold piece goes in. In the example, items
			// land at k = 8 and k = 16 and gold fills the other 16 slots. With an interval of 0,
			// only the first item goes in slot 0 and the rest follow after all the gold.
			if(itemIdx < tempItemCnt && (goldIdx >= goldItemCnt || k == itemInterval * (itemIdx+1))){
				waitItemList.Add(new WaitItemData(tempList[itemIdx],startPos,dropPos, fallTime, bBoss));
				++itemIdx;
			}else{
				waitItemList.Add(new WaitItemData(goldItemArr[goldIdx],startPos,dropPos, fallTime, bBoss));
				++goldIdx;
			}	
		}
	}

	public void set_BossDropItem(ItemData[] itemArr, Vector3 startPos, Vector3 dropPos, float fallTime, float _delayTime, bool bBoss){
		// Boss drops use a fixed 1.5 s gap and keep the current delayTime. bPlayDrop is set even
		// when the array is null.
		bPlayDrop = true;
		waitTime = 1.5f;
		
		if(itemArr == null){
			Debug.LogWarning("set_BossDropItem : itemArr == null");
			return;
		}
		
		for(int i=0; i<itemArr.Length; i++){
			waitItemList.Add(new WaitItemData(itemArr[i],startPos,dropPos, fallTime, bBoss));
		}
	}

	private void setLoadItemObject(){
		// Loads from Resources paths; a missing prefab is only logged.
		m_pGoldItem = Resources.Load("GetItem/Gold");
		m_pUnitItem = Resources.Load("GetItem/DropItem");
        m_pCardItem = Resources.Load("GetItem/Card");
		if(m_pGoldItem == null){
			Debug.LogError("GetItem/Gold Load fail");
		}
		if(m_pUnitItem == null){
			Debug.LogError("GetItem/InGmaeItem Load fail");
		}
		if(m_pCardItem == null){
			Debug.LogError("GetItem/Card Load fail");
		}
	}

	public bool check_GetItemPer(){
		// The integer overload of Random.Range excludes its upper bound, so the roll is 1 to 99
		// and 40 of those 99 values succeed.
		return UnityEngine.Random.Range(1,100) <= 40;
	}

	public void OnApplicationQuit() {
		// Clears the static reference so that the next access to instance searches the scene
		// again.
		itemMain = null;
	}

	public bool is_PlayDropItem(){
		// Stays true while any entry is queued, including during the delay before the first spawn.
		if(waitItemList.Count > 0){
			return true;
		}else{
			return false;
		}		
	}

	public void make_InGameItem(Vector3 currentPos, Vector3 targetPos, float dropTime, ItemData itemData, bool bBossItem){
		GameObject obj = null;

        // 보스는 무조건 카드, 나머지는 골드 타입이면 골드 유닛상자 타입이면 유닛상자
        if (bBossItem)
        {
            obj = Instantiate(m_pCardItem) as GameObject;
        }
        else if (itemData.itemType == ItemType.Gold)
        {
            obj = Instantiate(m_pGoldItem) as GameObject;
        }
        else
        {
            obj = Instantiate(m_pUnitItem) as GameObject;
        }

        // Every prefab must carry an InGameItemControl. It receives the manager's transform and is
        // then registered in the list that ReleaseIngameItem walks.
        InGameItemControl IGICRef = obj.GetComponent<InGameItemControl>();
        IGICRef.set_ItemDropPos(obj, currentPos, targetPos, dropTime, this.transform, itemData, bBossItem);
        
        if (bBossItem)
            bossItemList.Add(IGICRef);
        else
            itemList.Add(IGICRef);

        
	}

	/// <summary>
	/// Each active counter advances by frame time, clamps at countingAniTime and interpolates from
	/// its start value to its target. At the default 0.5 s, counting from 100 to 200 shows 150
	/// after 0.25 s; the int cast truncates.
	/// </summary>
	private void update_NumCountAni(){
		if(bGoldAni){
			goldAniTime += Time.deltaTime;
			goldAniTime = Mathf.Clamp(goldAniTime,0,countingAniTime);
			aniGoldNum = (int)Mathf.Lerp(preGoldNum,goldNum,goldAniTime / countingAniTime);
			
			// Gold snaps exactly to its target on the final frame, so truncation cannot leave it
			// one short.
			if(goldAniTime == countingAniTime){
				aniGoldNum = goldNum;
			}
			
			UIManager.instance.m_pGameUI.set_ItemText(ItemType.Gold,aniGoldNum);
			
			if(goldAniTime >= countingAniTime){
				goldAniTime = countingAniTime;
				bGoldAni = false;
			}
		}
		
		if(bBoxAni){
			boxAniTime += Time.deltaTime;
			boxAniTime = Mathf.Clamp(boxAniTime,0,countingAniTime);
			aniBoxNum = (int)Mathf.Lerp(preBoxNum,boxNum,boxAniTime / countingAniTime);
			UIManager.instance.m_pGameUI.set_ItemText(ItemType.Unit,aniBoxNum);
			
			
			if(boxAniTime >= countingAniTime){
				boxAniTime = countingAniTime;
				bBoxAni = false;
			}
		}
		
		// The wave counter updates aniWavePerNum, but nothing is sent to the UI here.
		if(bWavePerAni){
			wavePerAniTime += Time.deltaTime;
			wavePerAniTime = Mathf.Clamp(wavePerAniTime,0,countingAniTime);
			aniWavePerNum = (int)Mathf.Lerp(preWavePerNum,wavePerNum,wavePerAniTime / countingAniTime);
			
			if(wavePerAniTime >= countingAniTime){
				wavePerAniTime = countingAniTime;
				bWavePerAni = false;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		update_NumCountAni();

		// Spawning waits for delayTime to run out, then releases the head of the queue each time
		// dropTime reaches waitTime. Resetting dropTime to 0 on each spawn keeps the gaps even.
		// Once the queue is empty, bPlayDrop switches off.
		if(bPlayDrop){
			if(waitItemList.Count > 0){
				if(delayTime > 0){
					delayTime -= Time.deltaTime;
				}else{
					dropTime += Time.deltaTime;
					
					if(dropTime >= waitTime){
						dropTime = 0;
						WaitItemData data = waitItemList[0];
						make_InGameItem(data.startPos,data.dropPos,data.fallTime,data.itemData,data.bBossItem);
						waitItemList.RemoveAt(0);
					}
				}
			}else{
				bPlayDrop = false;
			}
		}
	}

	#region Network

	public void reciveServerResultReward(Dictionary<string, object> data) {
		// "UserInfo" and its "Gold" entry are read unconditionally; every other key is optional.
		Dictionary<string, object> userinfoData = (Dictionary<string, object>)data["UserInfo"];

		UserMain.instance.updateSeverPoint(MoneyType.Game, JsonDecode.toLong("Gold", userinfoData));
		if(userinfoData.ContainsKey("GoBell")) {
			UserMain.instance.updateSeverPoint(MoneyType.Cash, JsonDecode.toInt("GoBell", userinfoData));
		}if(userinfoData.ContainsKey("SwBell")) {
			// ActPw is read only when SwBell is present.
			UserMain.instance.updateSeverPoint(MoneyType.Stamina, JsonDecode.toInt("SwBell", userinfoData));
			UserMain.instance.updateSeverPoint(MoneyType.ActPw, JsonDecode.toInt("ActPw", userinfoData));
		}if(userinfoData.ContainsKey("BlkCo")) {    
			UserMain.instance.updateSeverPoint(MoneyType.BlkCo, JsonDecode.toInt("BlkCo", userinfoData));
		}
		if(userinfoData.ContainsKey("UserLv")) {
			// Level, experience and AdGoBell are read together, and only when UserLv is present.
			GameData.battleResultLv = JsonDecode.toInt("UserLv", userinfoData);
			GameData.battleResultExp = JsonDecode.toInt("UserExp", userinfoData);
			GameData.battleResultAdGoBell = JsonDecode.toInt("AdGoBell", userinfoData);
		}

		if(userinfoData.ContainsKey("RdChoList")) {
			string str = JsonDecode.toString("RdChoList", userinfoData);
			set_RecentlyColorCard(str);
		}

		if(data.ContainsKey("BossDr")) {
			Dictionary<string, object> bossData = (Dictionary<string, object>)data["BossDr"];
			// Cleared first, so no boss reward from an earlier result remains when set_BossItem
			// finds no positive value.
			GameData.selectItem = null;

			set_BossItem(bossData);
		}
		
		if(data.ContainsKey("DrMonLst")) {
			Dictionary<string, object> unitData = (Dictionary<string, object>)data["DrMonLst"];
			set_UnitList(JsonDecode.toList("Data", unitData));
		}
		
		if(data.ContainsKey("DrArtLst")) {
			Dictionary<string, object> equipData = (Dictionary<string, object>)data["DrArtLst"];
			set_EquipList(JsonDecode.toList("Data", equipData));
		} else {
			Debug.Log(TextData.Yellow("111111111"));
		}
		
		if(data.ContainsKey("MonLst")) {
			Dictionary<string, object> expData = (Dictionary<string, object>)data["MonLst"];
			List<object> monsterData = JsonDecode.toList("Data", expData);
			for(int i=0; i<monsterData.Count; i++) {
				// Each entry is a positional list: unique id, table id, experience, level, three
				// further values, then the slot count. A unique id of 0 skips the entry before the
				// rest is read.
				List<object> monsterlist = (List<object>)monsterData[i];
				int nIdx = 0;
				int uniqueID = Convert.ToInt32(monsterlist[nIdx++]);
				if(uniqueID == 0){ // 용병이 없으면 건너뜀
					continue;
				}
				
				int tableID = Convert.ToInt32(monsterlist[nIdx++]);
				int unitExp = Convert.ToInt32(monsterlist[nIdx++]);
				int unitLv = Convert.ToInt32(monsterlist[nIdx++]);
				int eb0 = Convert.ToInt32(monsterlist[nIdx++]);
				int eb1 = Convert.ToInt32(monsterlist[nIdx++]);
				int eb2 = Convert.ToInt32(monsterlist[nIdx++]);
				int equipSlotNum = Convert.ToInt32(monsterlist[nIdx++]);

				// Only units that report a positive slot count are recorded in MaxLevelUnitList.
				if(equipSlotNum > 0)
				{
					GameData.MaxLevelUnitList.Add(uniqueID, equipSlotNum);
				}

				UnitData tempData = UserMain.instance.get_UnitData(uniqueID);
				if(tempData == null) {
					Debug.LogError("Not Found UnitData:[uniqueID]:" + uniqueID + "[tableID]:" + tableID);
					continue;
				}
				tempData.set_UnitExp(unitExp, eb0, tableID, unitLv, eb1, eb2);
			}
		}
	}

    // 리워드 보상 넘겨받은 몬스터 받아서 뿌려주는 함수
	private void set_UnitList(List<object> _monList) {
		// Each entry starts with the unique id and then the table id; entries where either one is
		// 0 are skipped.
		for(int i=0; i<_monList.Count; i++){		
			List<object> monster = (List<object>)_monList[i];

			int nIdx = 0;
			int monUniqueID = Convert.ToInt32(monster[nIdx++]);
			int monTableID = Convert.ToInt32(monster[nIdx++]);
			
			if(monUniqueID == 0 || monTableID == 0) {
				if(TextData.debug) {
					Debug.Log("[monUniqueID]:" + monUniqueID + "  [monTableID]:" + monTableID);
				}
				continue;
			}

			GameData.getItemList.Add(new ItemData(ItemType.Unit, monTableID));
			// Runs before AddUnit, so the check sees what the player owned before this reward.
			if(UserMain.instance.UnitHaveCheck(monTableID) == false) {
				BattleManager.instance.add_NewUnit(monUniqueID);
			}
			
			UserMain.instance.AddUnit(new UnitData(monUniqueID, monTableID, 1, 1));
		}
	}
	
	private void set_EquipList(List<object> _equipList) {
		if(_equipList == null) {
			return;
		}
		
		// Groups Legend and Unique drops by itemValue and itemLevel, so that one message goes out
		// per group with its count.
		List<ItemData> enchantCheckList = new List<ItemData>();
		for(int i=0; i<_equipList.Count; i++) {
			List<object> equipment = (List<object>)_equipList[i];
			
			int uniqueID = Convert.ToInt32(equipment[0]);
			if(uniqueID == 0) {
				continue;
			}

			EquipmentData equipData = new EquipmentData(equipment);
            #region 미션(신규 아이템 획득) 달성을 위한 장비획득 체크 작업. 

			equipData.MissionItemGetCheck(); // 아이템 획득 미션 처리
            #endregion

			GameData.getItemList.Add(new ItemData(equipData));
			UserMain.instance.addEquipment(equipData, true);
			
			if(equipData != null){
				if(equipData.grade == EquipmentGrade.Legend || equipData.grade == EquipmentGrade.Unique){
					ItemData itemData = new ItemData(ItemType.Enchant,equipData.tableID,(int)equipData.grade,1);
					bool exist = false;
					for(int j=0;j<enchantCheckList.Count; j++){
						if(enchantCheckList[j].itemValue == itemData.itemValue 
						   && enchantCheckList[j].itemLevel == itemData.itemLevel){
							// A matching group has its multiplyNum raised instead of getting a new
							// entry.
							enchantCheckList[j].multiplyNum ++;
							exist = true;
						}
					}
					if(!exist){
						enchantCheckList.Add(itemData);
					}
				}
			}
		}
		
        for (int i = 0; i < enchantCheckList.Count; i++)
        {
			EquipmentTableData tempData = TableDataManager.instance.get_EquipmentTableData(enchantCheckList[i].itemValue);
			// Groups whose equipment table entry is not found are skipped without a message.
			if(tempData == null)continue;
            // A single drop sends the cube name alone; several send it with a count suffix, so
            // three drops in one group send the name followed by "x3".
            if (enchantCheckList[i].multiplyNum <= 1)
            {
                NetSockets.instance.CardBuyMessageSend(GatchaKIND.CUBE_UP, enchantCheckList[i].itemLevel, tempData.cubeName);
			}else{
				NetSockets.instance.CardBuyMessageSend(GatchaKIND.CUBE_UP, enchantCheckList[i].itemLevel, string.Format("{0}x{1}",tempData.cubeName,enchantCheckList[i].multiplyNum));
			}	

        }
		enchantCheckList.Clear();
		enchantCheckList = null;
	}

    private void set_RecentlyColorCard(string str) {
		// Always rebuilds exactly six entries: "R" becomes 1, "B" becomes 2, and anything else or
		// any missing position becomes 3. A string that splits into "R" and "B" yields 1, 2, 3, 3,
		// 3, 3.
		GameData.recentlyCardList.Clear();
		string[] temp = str.Split(TextData.UnderLine);
		for(int i=0; i<6; i++) {
			if(i >= temp.Length) {
				GameData.recentlyCardList.Add (3);
			}else if (temp[i].Equals("R")) {
				GameData.recentlyCardList.Add (1);
			}else if(temp[i].Equals("B")) {
				GameData.recentlyCardList.Add (2);
			}else {
				GameData.recentlyCardList.Add (3);
			}
		}
	}

    private void set_BossItem(Dictionary<string, object> bossData) {
		// Each positive field overwrites GameData.selectItem, and the artifact is checked last, so
		// it wins when several are set. count detects that case and it is logged below.
		int count = 0;
		int goldBoss = JsonDecode.toInt("DrGo", bossData);
		if(goldBoss > 0) {
			GameData.selectItem = new ItemData(ItemType.Gold, goldBoss);
			++count;
		}
		
		int unitIdx = JsonDecode.toInt("DrMonIdx", bossData);
		if(unitIdx > 0) {
			GameData.selectItem =  new ItemData(ItemType.Unit, unitIdx, 1, 1);
			++count;
		}

        // 유닛 강화 재료 데이터 
		unitIdx = JsonDecode.toInt("DrMonMtrIdx", bossData);
		if (unitIdx > 0)
		{
			GameData.selectItem = new ItemData(ItemType.Unit, unitIdx, 1, 1);
			++count;
		}


        // 검은코인 데이터
		if(bossData.ContainsKey("DrBlkCo")) {
			int blkCnt = JsonDecode.toInt("DrBlkCo", bossData);
			if(blkCnt > 0) {
				GameData.selectItem = new ItemData(ItemType.BLACKCOIN, blkCnt);
				++count;
			}
		}
		
		int artifact = JsonDecode.toInt("ArtIdx", bossData);
		if(artifact > 0) {
			int nIdx = 0;
			
			int cls = JsonDecode.toInt("ArtCls", bossData);
			int optionCnt = JsonDecode.toInt("ArtOptNum", bossData);
			int refine = JsonDecode.toInt("ArtRef", bossData);
			int ground = JsonDecode.toInt("AdAbt", bossData);
			int op1 = JsonDecode.toInt("ArtOpt0Val", bossData);
			int op2 = JsonDecode.toInt("ArtOpt1Val", bossData);
			int op3 = JsonDecode.toInt("ArtOpt2Val", bossData);
			int op4 = JsonDecode.toInt("ArtOpt3Val", bossData);
			int op5 = JsonDecode.toInt("ArtOpt4Val", bossData);
			int op6 = JsonDecode.toInt("ArtOpt5Val", bossData);
			int op7 = JsonDecode.toInt("ArtOpt6Val", bossData);
			int op8 = JsonDecode.toInt("ArtOpt7Val", bossData);
			
			// Rebuilds the artifact in the same positional layout as the server's equipment
			// entries, whose first slot set_EquipList reads as the unique id; here that slot holds
			// 0.
			List<object> equipList = new List<object>();
			equipList.Add (nIdx);
			equipList.Add (artifact);
			equipList.Add (cls);
			equipList.Add (optionCnt);
			equipList.Add (refine);
			equipList.Add (ground);
			equipList.Add (op1);
			equipList.Add (op2);
			equipList.Add (op3);
			equipList.Add (op4);
			equipList.Add (op5);
			equipList.Add (op6);
			equipList.Add (op7);
			equipList.Add (op8);
			
			GameData.selectItem = new ItemData(new EquipmentData(equipList));
			++count;
		}
		
		if(count > 1) {
			Debug.LogError("Boss Item Error:" + count);
		}
	}

	#endregion
}
