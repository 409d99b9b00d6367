/*
 * Gathers game-wide constants, lookup arrays and stateless helpers. These cover sprite names and
 * colours by attribute, grade and star count; stat text formatting; and a level-to-party index.
 * They also include x-z plane geometry for point-in-polygon and circle-line tests, plus scene
 * helpers that draw a circle, scale particles and relayer children. The static arrays and colours
 * are shared and can be changed by any caller. drawCircle relies on the PI field declared further
 * down.
 */
using UnityEngine;

public class DefineClass 
{
	public const float RAIDEND_TIME = 90.0f;
	public const float RAIDEND_ADDTIME = 30;

	public const float RAIDBOSS_CCTIME = 0.5f;

	public const int	RAIDSKILL_LENGTH = 5;	

	public const int	RAIDCONTROL_LENGTH = 5;	

	public const int SoccerEventIndex1 = 20481;
	public const int SoccerEventIndex2 = 20482;

	public const float GOBLINRUNTIME= 30;
	public const int  CONTINUE_GOLDBELL = 10;

	public const float WORLDMAP_WID = 1280.0f;

	public const float WORLDMAP_HEI = 12288.0f;


	public static  Vector2 [] WORLDMAP_SIZE = 
	{
		new Vector2(1024.0f,4096),
		new Vector2(1024.0f,5120),
		new Vector2(1024.0f,6144),
	};

	public static  Vector2 [] WORLDMAP_MAX_SIZE = 
	{
		new Vector2(384.0f,3072.0f),
		new Vector2(384.0f,4096),
		new Vector2(384.0f,5120),
	};


	public const int MAX_EQUIPMENTUPGRADENUM = 10;	//합성 재료 갯수
	public const int MAX_EQUIPMENTCOMPOSITENUM = 3;	//합성 기능_공통


	public const int MAX_UNITSLOTNUM = 6;	//유닛선택가능 갯수
	public const int MAX_PATTERNMONNUM = 8; //패턴 유닛 최대수
	
	public const int MAX_HERONUM = 6;	//히어로 최대 (+1 이상 쓰이먄 param.length 체크)

	public const int MAX_LINENUM = 8;	//유닛배치 라인 수
	public const int MAX_SKILLLEVEL = 5;//스킬 레벨

	public const int MAX_PARTYUNITNUM = 5;	
	public static int [] MAX_PARTYUNITNUMByLv = {3,4,5};

	public const int MAX_PARTYNUM = 3;
	public const int MAX_BATTLEPARTYNUM = 3;
	public const int AutoBattleLevel = 5;

	public const int MAX_WORLDNUM = 3;
	public const int MAX_LVUPCONSUMEUNIT = 5;

	public const int MAX_UNITSETNUM = 5;
	public const float BULLET_SPEED = 90.0f;
	public const float WAIT_DEADTIME = 0.5f;
	public const int WeekCashArrayIndex = 15;

	public static int [] StageLevelClearGoBell={1,2,3,4};
	public static int [] WorldStageMaxLevel={3,3,4};
	public static int [] StageLevelEnterLevel={1,20,40,60};

	public static int[] RaidJoinLevelCut = {15,35,60};

	public const float FRIENDUNIT_HIRETIME = 30;

	public static int []	StartUnitTableID={625,641,657};

	public static int [] IntroUnitTableID={628,644,660};

	public static string[] UnitHpBarBackSpriteName = {"HeroHpGaugeBack", "HpGaugeBack"};
	public static string[] UnitHpBarSpriteName = {"HeroHpGauge", "MonHpGauge"};
	public static Vector3[] UnitHpBarAttPos = {new Vector3(-3.53f, 0, 0), new Vector3(-3.9f, 0, 0)};
	public static Vector3[] UnitHpBarPos = {new Vector3(0.5f, 0, 0), new Vector3(0.12f, 0, 0)};

	public static bool bTest = false;
	public static bool bMonAuto = true;

	public const int StaminsBuyCash = 10;

	public const int SWTIME_MINITE = 10;		//스태미너 회복에 걸리는 시간 (단위는 분)
	public const int ACTTIME_MINITE = 30;		//행동력 회복에 걸리는 시간 (단위는 분)

	public const int WORLD_OPEN_PRICE = 10;
	public const int MONSTER_LEVEL = 1;			// 몬스터 레벨은 1로 고정.
	public const float CRI_DAMAGE = 1.75f;		//크리티컬 데미지 적용 수치.
	public const float SANGSUNG_DAMAGE = 1.5f;	// 상성 데미지 적용 수치.
	public const float SLOWTIMESCALE = 1.0f;	// 행동력 소비시 타임스케일. 

#region class

	/// <summary>
	/// Returns 1024 by 4096 for world indices 1 to 3 and 1024 by 1024 for any other index,
	/// including 0. It does not read WORLDMAP_SIZE.
	/// </summary>
	public static Vector2 get_WorldMapSize(int worldIndex)
	{
		Vector2 ret = new Vector2(1024,1024);
		switch(worldIndex)
		{
		case 1:
		case 2:
		case  3:
			ret.y = 4096;
			break;
	}

		return ret;
	}

	public static Vector3 ADD_RETURNPOS = new Vector3(0, 0, 10);	//door 리턴시 이동 수치.

	public static Vector3 RESET_VEC = new Vector3(-10000, -10000, -10000);	

	public static int MainCharSkillAddAttNum = 2;
	public static int[] MainCharSkillAddLvNum = {0, 15, 20, 40, 50, 70, 90};
	public static Vector3 SkillAreaAllScale = new Vector3(80, 140, 1);
	public static Quaternion RotateX90 = new Quaternion(0.7f, 0, 0, 0.7f);
	public static float MainCharSkillCameraMoveTime = 0.5f;
	

	public const int MAX_STARNUM = 6;//유닛 최대 스타등급 6

	public const int MAX_EVOLUTIONMATERIALNUM = 5;//진화 재료 수

	public const int MAX_EQUIPMENTSLOTNUM = 5;//장비 장착 슬롯 수

	public const int MAX_ServerEquipSlotNum = 8; //서버에서 장비 장착 슬롯 수


	public const int BaseInventoryCount = 20;
	public const int AddInventoryCount = 5; 
	public const int BaseEnchantInventoryCount = 20;
	public const int AddEnchantInventoryCount = 5;
	public const int MAX_AddEquipmentInventoryCount = 100; 

	public const int AddInventoryCashPoint = 3;

	public const int AddInventoryPriceMAX = 99;
	public const int MaxInventoryCount = 200;
	public const int MaxUnitInventoryCount = 100;

	public const int RankBattleEndtLv = 10;			//	골드인상, 경험치 인상, 5회 이상 참여 요구
	public const int RrtScvWinPrice = 10;			//	랭크전 승리시 골드 인상치(보정치) 이기면 10%증ㄱ가
	public const int FreeGatchaCount = 5;			//	무료 유닛등장 특별보상 횟수.

	public const int Max_BattlePoint = 10;			//	최대로 보유할수 있는 전투력 저장 갯수
	public const float WorldMapColorChangeTime = 2.0f;


	/// <summary>
	/// Grade colours are written as 0 to 255 channel values divided by 255, because Unity colours
	/// use the 0 to 1 range.
	/// </summary>
	private static Color magicColor = new Color(60.0f/255.0f,230.0f/255.0f,000.0f/255.0f);
	private static Color rareColor = new Color(000.0f/255.0f,228.0f/255.0f,255.0f/255.0f);
	private static Color uniqueColor = new Color(229.0f/255.0f,106.0f/255.0f,255.0f/255.0f);
	private static Color legendColor = new Color(255.0f/255.0f,248.0f/255.0f,53.0f/255.0f);
	public static Color OverLevelColor = Color.red;

	public static Color HighStatColor = Color.blue;
	public static Color LowStatColor = Color.red;

	public const int MAX_UNITBUYGAGE = 600;

	public const int ReinforceValue = 10;  //초월 1레벨당 능력치 상승치 	(단위:%)
	public const int MaxReinForce = 10;    //최대초월가능 수치(target:소비량)
	public const int MaxLevelUpAdd = 10;     //Lv Max에서 증가 가능 횟수 
	public const int BrkLimtValue = 20;     //돌파1레벨당 능력치 상승치 (단위:%)
	public const int MaxBrkLimt = 3;        //돌파 최대 가능횟수
	public const float UI_WorldCenterX = -21.0f * 80;//언어별 기준 위치 수정 작업.
	public const int RaidEnterPoint = 5;	//기본레이드 진입에 필요한 포인트 
	public static Color WaterColor = new Color(0.09f, 0.96f, 1.0f);
	public static Color WoodColor = new Color(0.19f, 1.0f, 0);
	public static Color PoisonColor = new Color(162.0f/255.0f,190.0f/255.0f,95.0f/255.0f);

	/// <summary>
	/// Maps each element attribute to a tint. Any other value falls back to white without logging.
	/// </summary>
	public static Color AttColor( Att att)
	{
		switch( att)
		{
		case Att.DARK:
			return Color.gray;
		case Att.FIRE:
			return Color.red;
		case Att.LIGHT:
			return Color.yellow;
		case Att.WATER:
			return WaterColor;
		case Att.WOOD:
			return WoodColor;
		}

		return Color.white;
	}

	/// <summary>
	/// Unlike AttColor, an unlisted grade logs an error before returning white.
	/// </summary>
	public static Color get_GradeColor(EquipmentGrade grade)
	{
		switch(grade)
		{
		case EquipmentGrade.Normal:
			return Color.white;
		case EquipmentGrade.Magic:
			return magicColor;
		case EquipmentGrade.Rare:
			return rareColor;
		case EquipmentGrade.Unique:
			return uniqueColor;
		case EquipmentGrade.Legend:
			return legendColor;
		default:
			Debug.LogError("Unknown EquipmentGrade:" + grade);
			return Color.white;
		}
	}

	/// <summary>
	/// SkCT options use ItemInfoText entry 4 and every other option uses entry 3, each filled with
	/// the plain number.
	/// </summary>
	public static string get_ItemOptionStatText(int statNum, EquipmentOption _opType)
	{
		string valueStr = statNum.ToString();
		if(_opType == EquipmentOption.SkCT)
		{
			return string.Format(TextData.ItemInfoText[4], valueStr) ;
		}
		else
		{
			return  string.Format(TextData.ItemInfoText[3], valueStr);
		}
		
	}

	
	/// <summary>
	/// SkCT values flip sign for display: 5 becomes "-5%", -3 becomes "+3%" and 0 stays "0%". Other
	/// stats gain a plus when positive and keep the minus from ToString when negative. Only
	/// Atk_Spd, Cri, Regist, SkillDamage and SkCT get a percent sign, so 12 for Atk_Spd reads
	/// "+12%".
	/// </summary>
	public static string get_UnitStatText(int statNum, UnitInfoType _infoType)
	{
		
		string valueStr = statNum.ToString();
		
		switch(_infoType)
		{
		case UnitInfoType.SkCT:
			if(statNum > 0)
				valueStr ="-"+valueStr;
			else if(statNum < 0)
				valueStr ="+"+Mathf.Abs(statNum);
			break;
		default:
			if(statNum > 0)
				valueStr ="+"+valueStr;
			break;
		}
		
		switch(_infoType)
		{
		case UnitInfoType.Atk_Spd:
		case UnitInfoType.Cri:
		case UnitInfoType.Regist:
		case UnitInfoType.SkillDamage:
		case UnitInfoType.SkCT:
			valueStr += "%";
			break;
		}
		
		
		return valueStr;
		
	}

	
	public static bool isGoblinID(int index)
	{
		bool btrue = false;
		switch(index)
		{
		case 143:
			btrue = true; break;
		}
		return btrue;
	}

	/// <summary>
	/// Ray-casting edge test on the x-z plane, with the ray cast toward positive x. The edge p1-p2
	/// counts as crossed when p3's z lies in the half-open range from the lower endpoint z to the
	/// higher one, and the edge's x at that z is at or beyond p3's x. The half-open range keeps a
	/// vertex shared by two edges from being counted twice.
	/// </summary>
	public static bool LineIn(Vector3 p1, Vector3 p2, Vector3 p3)
	{
		double x, y;

		if (p1.z < p2.z)
		{
			x = p1.z;
			y = p2.z;
		}
		else
		{
			x = p2.z;
			y = p1.z;
		}

		if (p3.z < x || p3.z >= y)
			return false;

		double z;

		if (p1.z == p2.z)
			z = p1.x;
		else
		{
			// Example: for the edge from (0,0) to (2,4) in x,z and p3 at z 2, the slope is 0.5 and
			// the crossing x is 1. So p3 with x 0.5 counts, and p3 with x 1.5 does not.
			double m = (p2.x - p1.x) / (p2.z - p1.z);
			z = (p3.z - p1.z) * m + p1.x;
		}

		if (z < p3.x)
			return false;

		return true;
	}
	
	
	/// <summary>
	/// Counts crossed edges over the first point_num vertices, wrapping the last vertex back to the
	/// first. An odd count means the point is inside. A point_num of zero or one gives a count of
	/// zero and returns false.
	/// </summary>
	public static bool PointIn ( Vector3[] polygon,  int point_num, Vector3 point )
	{
		int cnt = 0;
		for ( int i = 0; i < point_num; i++ )
		{
			int j = i + 1;
			if (j >= point_num) j = 0;
			if (LineIn(polygon[i],polygon[j],point))
				cnt++;
		}
		if (cnt % 2 == 0)
			return false;
		return true;
	}
	public static int [] PartyNumLv = {1,5,10};

	/// <summary>
	/// Levels below 5 give 0, levels 5 to 9 give 1, and 10 or more give 2. Because index lags the
	/// loop counter, the first threshold of 1 never changes the result. For example, level 7 passes
	/// 1 and 5, fails 10, and returns 1.
	/// </summary>
	public static int getLvPartyIndex(int lv)
	{
		int index = 0;
		for(int i =0; i < PartyNumLv.Length; ++i)
		{
			if(lv < PartyNumLv[i])
				return index;
			
			index = i;
		}

		return index;
	}


	/// <summary>
	/// Creates a new CircleTest object with a black LineRenderer 0.2 wide that traces radius r in
	/// the x-y plane around the origin, one vertex per 0.1 radian. The vertex count is (int)(2 ×
	/// 3.14 / 0.1) = 62, using the PI field below.
	/// </summary>
	public static void drawCircle(float r)
	{
		float angle_interval = 0.1f;
		int n_point = (int)(2.0f * PI / angle_interval);
		GameObject co = new GameObject("CircleTest");//LineRenderer obj에 붙일 GameObject
		LineRenderer rd = co.AddComponent<LineRenderer>();//선을 그릴 Renderer Component 슬롯추가
		rd.material = new Material(Shader.Find("Particles/Additive"));//선을 그릴 Material 할당
		Color c1 = new Color(00, 0, 0);// 선 첫 지점 색
		Color c2 = new Color(00, 0, 0);// 선 끝 지점 색
		rd.SetColors(c1, c2);//선 색 할당
		rd.SetWidth(0.2f,0.2f);//선 굵기 할당
		rd.SetVertexCount (n_point);//총 몇 개의 점으로 이루어진 선?
		int index = 0;
		for(float step = 0; step < 2.0f * PI; step += 0.1f)
		{
			
			float x = r * Mathf.Cos(step);
			float y = r * Mathf.Sin(step);
			
			Vector3 pos = new Vector3(x, y, 0);
			
			rd.SetPosition(index, pos);
			index += 1;
		}
	}

	/// <summary>
	/// Multiplies the start size and start speed of each ParticleSystem on the object and its
	/// active children by size, then multiplies the object's local scale by size too. Repeated
	/// calls compound, so scaling by 2 twice gives 4. A size of exactly 1 returns early.
	/// </summary>
	public static void change_ParticleSize(GameObject obj, float size)
	{
		if(size == 1.0f)
			return;

		ParticleSystem [] psArray = obj.GetComponentsInChildren<ParticleSystem>();

		foreach(ParticleSystem item in psArray)
		{
			item.startSize *= size ;
			item.startSpeed *= size;
		}

		obj.transform.localScale = new Vector3(size * obj.transform.localScale.x, size * obj.transform.localScale.y, size * obj.transform.localScale.z);
	}

	/// <summary>
	/// Intersects the infinite line through the two points with a circle in the x-z plane, ignoring
	/// y. It returns null for no contact, one point for a tangent and two points otherwise, each
	/// with y set to 0.
	/// </summary>
	public static Vector3[] intersectionCircleAndLine(Vector3 circleCenterPos, float radius, Vector3 linePos1, Vector3 linePos2) 
	{
		
		float xCenter = circleCenterPos.x;
		float zCenter = circleCenterPos.z;
		float r = radius;

		float x1 = linePos1.x;
		float z1 = linePos1.z;

		float x2 = linePos2.x;
		float z2 = linePos2.z;

		if (x2 != x1) 
		{ 
			//기울기가 infinite가 아닐 때 corssPos 구하기.
			
			
			//직선의 기울기 , y절편
			float direction = (z2 - z1) / (x2 - x1); 
			float yIntercept = (z1 * x2 - x1 * z2 ) / ( x2 - x1 );
			
			//교점 구하기 위한 이차방정식의 상수들.
			float A = direction * direction + 1;
			// Substituting z = m x + b into the circle equation gives A x² + 2B x + C = 0. B is
			// therefore half the linear term, D = B² − AC is a quarter of the usual discriminant,
			// and the roots are (−B ± √D) / A. Example: with the centre at the origin, radius 1
			// and the line z = 0, A is 1, B is 0, C is −1 and D is 1, giving crossings at x −1 and
			// 1.
			float B = direction * yIntercept - direction * zCenter - xCenter;
			float C = xCenter * xCenter + zCenter * zCenter - r * r + yIntercept * yIntercept - 2 * yIntercept * zCenter;
			
			//이차 방정식의 판별식
			float D = B*B - A*C;

			if (D < 0) 
			{
				//만나지 않는 경우
				return null; 
	
			}
			else if (D == 0) 
			{
				//한 점에서 만나는 경우
				float xCross = -B / A;
				float zCross = direction * xCross + yIntercept;
				
				Vector3[] ret = new Vector3[1];
				
				ret[0] = new Vector3(xCross, 0, zCross);
				
				return ret;
			}
			else 
			{
				//두 점에서 만나는 경우
				float xCross = (-B - Mathf.Sqrt(D)) / A;			//교점 x좌표
				float zCross = direction * xCross + yIntercept;		//교점 y좌표
				Vector3[] ret = new Vector3[2];
				
				ret[0] = new Vector3(xCross, 0, zCross);
				
				xCross = (-B + Mathf.Sqrt(D)) / A;
				zCross = direction * xCross + yIntercept;
				ret[1] = new Vector3(xCross, 0, zCross);
				return ret;
			}
		}
		else 
		{
			//기울기가 infinite일 때 corssPos 구하기.
			if (x1 < xCenter - r || x1 > xCenter + r) return null;
			// For a vertical line, the tangent test uses exact float equality, so a line that only
			// nearly touches the circle returns two nearly equal points.
			if (x1 == xCenter - r || x1 == xCenter + r) 
			{
				
				float xCross = x1;
				float zCross = zCenter;
				Vector3[] ret = new Vector3[1];
				ret[0] = new Vector3(xCross, 0, zCross);
				return ret;
			}
			else 
			{
				float xCross = x1;
				float zCross = zCenter + Mathf.Sqrt(r * r - (x1 - xCenter) * (x1 - xCenter));
				Vector3[] ret = new Vector3[2];
				ret[0] = new Vector3(xCross, 0, zCross);
				zCross = zCenter - Mathf.Sqrt(r * r - (x1 - xCenter) * (x1 - xCenter));
				ret[1] = new Vector3(xCross, 0, zCross);
				return ret;
			}
		}
		
	}
#endregion
	/// <summary>
	/// This rounded value is what drawCircle uses instead of Mathf.PI.
	/// </summary>
	public static float PI = 3.14f;

	public static Vector3 DoubleVector = new Vector3(2.0f, 2.0f, 2.0f);
	public static Vector3 JJumOVector = new Vector3(1.5f, 1.5f, 1.5f);
	public static Vector3 JJumSamVector = new Vector3(1.3f, 1.3f, 1.3f);
	
	public static string get_EnchantCubeTypeText(EquipmentAtt type)
	{
		
		return type.ToString();
	}

	/// <summary>
	/// A full count such as 5 of 5 gives "Star5". Otherwise the maximum and the current count are
	/// joined by TextData.UnderLine, so 3 of 5 gives "Star5", the separator, then "3".
	/// </summary>
	public static string get_StarSpriteName(int maxStar, int starNum)
	{
		
		if(maxStar == starNum)
		{
			return "Star"+starNum.ToString();
		}else
		{
			return "Star"+maxStar+TextData.UnderLine+starNum;
		}
	}

	public static void ChangeLayersRecursively(Transform trans, string name)
	{
		int layer = LayerMask.NameToLayer(name);
		ChangeLayersRecursively(trans, layer);
	}

	/// <summary>
	/// Sets the layer of every descendant but not of trans itself.
	/// </summary>
	public static void ChangeLayersRecursively(Transform trans, int  Layer)
	{
		
		foreach (Transform child in trans)
		{
			child.gameObject.layer = Layer;
			ChangeLayersRecursively (child, Layer);
		}
	}

	/// <summary>
	/// Star counts of 1 or less use the 2-star back, and WOOD maps to "Earth". An unlisted
	/// attribute logs an error and yields only the separator plus the star count, since a null
	/// string concatenates as empty.
	/// </summary>
	public static string get_UnitCardBackSpriteName(Att att, int starNum)
	{
		string ret = null;

		if(starNum <= 1)
			starNum = 2;

		switch(att)
		{
		case Att.WOOD:
			ret = "Earth";
			break;
		case Att.FIRE:
			ret = "Fire";
			break;
		case Att.WATER:
			ret = "Water";
			break;
		case Att.DARK:
			ret = "Dark";
			break;
		case Att.LIGHT:
			ret = "Light";
			break;
		default:
			Debug.LogError("Unkown Att:" + att);
			break;
		}

		ret = ret + TextData.UnderLine + starNum.ToString();

		return ret;
	}

	/// <summary>
	/// Both UNIT and MATUNIT map to Unit. Any other unlisted drop type logs an error and returns
	/// None.
	/// </summary>
	public static ItemType get_ItemTypeForDropType(DropType type)
	{

		switch(type)
		{
		case DropType.CUBE:
			return ItemType.Enchant;
		case DropType.GOLD:
			return ItemType.Gold;
		case DropType.UNIT:
		case DropType.MATUNIT:
			return ItemType.Unit;
		default:
			Debug.LogError("Unkown DropType:" + type);
			return ItemType.None;
		}

	}
}
