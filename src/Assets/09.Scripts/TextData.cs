/*
 * Holds the game's shared display strings, format templates and resource-path patterns as static
 * members, plus helpers that build strings from them. LoadTextData reads a locale JSON file
 * through ResourceManager and sends each entry into one of the static string lists chosen by the
 * high bits of its IDX; UI code then reads those lists by position, while the fixed arrays are set
 * at type initialization. The path and sprite-name helpers all format into the one shared
 * commonStringBuilder, clearing it first. checkUserNickStr reads TitleText messages, so
 * LoadTextData must have filled TitleText before it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

public class TextData
{
    public const string InviteBlockUserKey = "InviteBlockUserKey";

    /// <summary>
    /// Backing value for debug; it is read only when GameData.ProductVersion is true.
    /// </summary>
    public static bool m_debug = false;
    /// <summary>
    /// Non-product builds always report true here, whatever was last set; the setter changes the
    /// result only in product builds.
    /// </summary>
    public static bool debug
    { 
        get
        {
            if(!GameData.ProductVersion) { return true; }
            else { return m_debug; }
        }
        set { m_debug = value; } 
    }

    #region common Data
    public static string HERO = "Hero";
    public static string MONSTER = "Monster";

    public static string ZeroText = "0";
    /// <summary>
    /// Compared against by TimeNullCheck as one of the 'no time' markers.
    /// </summary>
    public static string NullText = "null";

    public static char UnderLine = '_';
    public static string GUILayer = "GUI";

    public static string Shadow = "Shadow";
    public static string Damage_Eff = "Damage_Eff";

    /// <summary>
    /// Three slots: for example current 3, total 10, percent 30 gives "3/10 (30%)".
    /// </summary>
    public static string loadingPercent = "{0}/{1} ({2}%)";
    public static string CafeURL = "http://cafe.example/gamecafe";
    #endregion

    #region Effect Path
    /// <summary>
    /// Clears the shared builder, then places _param in the {0} slot of ReadyEffectPathForm. The
    /// result is a new string, so reusing the builder on the next call does not change a string
    /// returned earlier. The three methods below work the same way with their own templates.
    /// </summary>
    public static string ReadyEffectPath(string _param)
    {
        commonStringBuilder.Remove(0, commonStringBuilder.Length);
        commonStringBuilder.AppendFormat(ReadyEffectPathForm, _param);
        return commonStringBuilder.ToString();
    }
    public static string StateEffectPath(string _param)
    {
        commonStringBuilder.Remove(0, commonStringBuilder.Length);
        commonStringBuilder.AppendFormat(StateEffectPathForm, _param);
        return commonStringBuilder.ToString();
    }

    public static string EtcEffectPath(string _param)
    {
        commonStringBuilder.Remove(0, commonStringBuilder.Length);
        commonStringBuilder.AppendFormat(EtcEffectPathForm, _param);
        return commonStringBuilder.ToString();
    }

    public static string BuffEffectPath(string _param)
    {
        commonStringBuilder.Remove(0, commonStringBuilder.Length);
        commonStringBuilder.AppendFormat(BuffEffectPathForm, _param);
        return commonStringBuilder.ToString();
    }
    #endregion

    #region Image Path
    /// <summary>
    /// Grade is appended after a fixed "0", so grade 3 gives "Item_03", but grade 12 gives
    /// "Item_012", not a two-digit name.
    /// </summary>
    public static string ItemGradeSpName(int grade)
    {
        commonStringBuilder.Remove(0, commonStringBuilder.Length);
        commonStringBuilder.AppendFormat(ItemGradeSpNameForm, grade);
        return commonStringBuilder.ToString();
    }
    /// <summary>
    /// Same as ItemGradeSpName but with the raid template: grade 2 gives "RaidItem_02".
    /// </summary>
    public static string RaidItemGradeSpName(int grade)
    {
        commonStringBuilder.Remove(0, commonStringBuilder.Length);
        commonStringBuilder.AppendFormat(RaidItemGradeSpNameFrom, grade);
        return commonStringBuilder.ToString();
    }
    /// <summary>
    /// The table ID becomes the last path segment, for example 1005 gives "UnitCardTex/1005".
    /// </summary>
    public static string UnitCardPath(int _tableID)
    {
        commonStringBuilder.Remove(0, commonStringBuilder.Length);
        commonStringBuilder.AppendFormat(UnitCardPathFormat, _tableID);
        return commonStringBuilder.ToString();
    }
    public static string SmallUnitCardPath(int _tableID)
    {
        commonStringBuilder.Remove(0, commonStringBuilder.Length);
        commonStringBuilder.AppendFormat(SmallUnitCardPathFormat, _tableID);
        return commonStringBuilder.ToString();
    }
    public static string EquipmentCardPath(int nTableID)
    {
        commonStringBuilder.Remove(0, commonStringBuilder.Length);
        commonStringBuilder.AppendFormat(EquipmentCardPathFormat, nTableID);
        return commonStringBuilder.ToString();
    }
    #endregion

    #region Unit Data
    /// <summary>
    /// This list and the other List&lt;string&gt; fields start empty and are filled by LoadTextData
    /// in the order entries appear in the locale file, so a caller's index is a position in that
    /// file's sequence, not the entry's IDX.
    /// </summary>
    public static List<string> unitStatInfoTitle = new List<string>();
    #endregion

    #region Item Data
    public static List<string> itemGradeName = new List<string>();
    public static List<string> itemClassName = new List<string>();
    public static List<string> itemMainAttName = new List<string>();
    public static List<string> itemOptionName = new List<string>();
    #endregion

    #region Loading UI
    public static List<string> loadingMent = new List<string>();
    #endregion

    #region MainUI
    public static List<string> UserPointText = new List<string>();
    #endregion

    #region Unit UI
    public static List<string> UnitUI = new List<string>();
    /// <summary>
    /// Fixed strings read by index; entries containing {0} expect a string.Format argument.
    /// </summary>
    public static string[] UnitText2 = new string[]
    {
            "{0} XP 획득 가능",
            "(대박성공 확률 : {0} %)",
            "불필요한 영웅을 사용해 경험치를 획득 할 수 있습니다.",
            "최대 10개 까지 선택할 수 있습니다.",
            "재료를 선택해 주세요.\n(최대 10 개 가능)",
            "진화 재료유닛은 재료로\n\n사용이 불가능 합니다.",
            "'{0}' 버프를 현재 사용 중 입니다.\n선택하신 버프로 변경 하시겠습니까?",
    };    
    #endregion

    #region Equipmnet UI
    public static List<string> AITypeText = new List<string>();
    public static List<string> GlovalText = new List<string>();
    public static string[] EquipmentText = new string[]
    {
            "강화하실 아이템을 선택해 주세요.",
            "합성하실 아이템을 선택해 주세요.",
            "레이드 및 일반 장비는 같은 종류로만 강화가 가능합니다.",
            "레이드 및 일반 장비는 같은 종류로만 합성이 가능합니다.",
    };

    #endregion

    #region Reward UI
    public static List<string> PopUpText = new List<string>();
    #endregion

    #region Shop UI
    public static List<string> ShopText = new List<string>();
    public static string[] ShopText2 = new string[]
    {
            "<size=30>110 금방울 즉시 지급</size>\n+ 6일 동안 추가로\n금방울,물방울 지급",
            "<size=26>구매즉시 110 금방울 + 물방울 100개 지급</size>\n\n추가로 6일 동안, 하루 한번\n금방울 20개 + 물방울 100개 추가 지급\n(총 : 금방울 230개+물방울 700 지급)\n\n<color=#ff0000ff>단, 매일매일 접속시에만 지급됩니다.</color>",
            "\n\n해당 상품을 구입하시겠습니까?",
            "{0}일 남음",
            "금방울 110개, 물방울 100개를 획득하셨습니다.\n\n매일매일 접속해서 6일 동안\n\n추가 보너스도 꼭! 받으세요.\n\n(우편함에서 구입 상품을 수령할 수 있습니다.)",
            "<size=30>스토리 모드 경험치</size>\n획득량 2배 ({0}시간)",
            "<size=30>스토리 모드 골드</size>\n획득량 2배 ({0}일권)",
            "경험치 2배 버프 아이템 효과가 활성화 되었습니다.",
            "골드 2배 버프 아이템 효과가 활성화 되었습니다.",
            "일권",
            "시간",
    };
    #endregion

    #region Mission UI
    public static List<string> MissionText = new List<string>();
    #endregion

    #region Title UI
    public static List<string> TitleText = new List<string>();
    #endregion

    #region NetErrText UI
    public static List<string> NetErrText = new List<string>();
    #endregion

    #region Battle UI
    public static List<string> BattleText = new List<string>();
    #endregion

    #region Guest
    public static string[] GuestText = new string[]
    {
            "카카오 로그인 유저만 사용 가능한 기능입니다.",
            "카카오 로그인 없이 플레이 하던 계정이 존재 합니다.\n기존 플레이 계정을 카카오 계정으로\n이전 하시겠습니까?\n\n(이전은 단, 한번만 가능합니다.)",
            "카카오 계정으로 전환이 되었습니다.\n\n카카오 계정으로 게임을 시작합니다.",
    };
    #endregion

    #region Raid UI
    public static string[] RaidText = new string[]
    {
            "현재 대기자\n{0}명",
            "드랍아이템",
            "난이도",
            "방설정",
            "난이도를 선택하여야 입장이 가능합니다.",
            "공개",
            "비공개",
            "준 피해량 : {0}",
            "공개방 전환",
            "공개방으로 전환하시겠습니까?\n\n공개방 전환시 아무나 입장가능해지며\n비공개방으로 재 변경은 불가능 합니다.",
            "Lv.{0} 이상",
            "현재 난이도는 사용중인 파티의\n리더 영웅 레벨이\n{0}레벨 이상시 입장 가능합니다.\n\n<현재 리더 영웅 : Lv.{1} {2}>",
            "{0}님은 현재 초대가 불가능한 상태입니다.",
            "{0}님의 사용 리더 영웅의 레벨이 낮아 초대가 불가능합니다.",
            "{0}님이 초대를 거부하였습니다.",
            "이 방에서 나가시겠습니까?\n\n나가시면 입장시 사용된\n물방울은 복구 되지 않습니다.",
            "네트워크 연결이 원할하지았습니다.",
            "보스레이드 던전 닫힘",
            "",
            "",
            "",
    };

    public static string[] RankingText = new string[]
    {
            "군주님의 랭킹을 집계중입니다.\n30분 후 재확인 해주세요.",
            "랭킹 집계는 매시각 30분에 새롭게 집계됩니다.",
    };
    #endregion

    #region RankText UI
    public static List<string> RankText = new List<string>();
    #endregion

    #region Post UI
    public static List<string> PostText = new List<string>();
    #endregion

    #region Guild UI
    /// <summary>
    /// The trailing // numbers mark the index of the entry they sit beside, counting every entry
    /// including the empty last one.
    /// </summary>
    public static string[] GuildText = new string[]
    {
            "길드이름",
            "총 활동점수",
            "지난 주 순위",
            "활동점수",
            "길드 공개",
    
            "가입 된 길드가 없습니다.", //5
            "길드에 가입하러 가시겠습니까?",
            "길드장 전용 메뉴입니다.",
            "업데이트 준비중입니다.\n\n길드랭킹이란..\n길드랭킹은 길드간 활동점수를 비교해\n랭킹을 정하는 시스템입니다.\n한 주간의 랭킹을 매겨 순위에 따라\n매주 보상을 받게 됩니다.",
            "업데이트 준비중입니다.\n\n길드대전이란..\n길드간 대전을 진행해 전투력을\n측정하는 시스템입니다.\n상위 랭킹의 길드는\n다양한 게임 버프 혜택을 받게 됩니다.",
    
            "길드명이 너무 짧습니다.", //10
            "\n\n한글 최소 2자 최대 6자 이내\n\n영문 최소 3자 최대 12자 이내",
            "길드명이 너무 깁니다.",
            "길드명에 특수문자는 사용할 수 없습니다.",
            "길드를 생성하기 위해서는\n5만 골드가 소모됩니다.\n\n길드를 생성하시겠습니까?",
    
            "길드 생성", //15
            "생성하실 길드명을 입력해 주세요.\n(한글 6자, 영문 12자 이하)",
            "길드 생성은\n군주레벨 20레벨 이상부터 가능합니다.",
            "신규길드원 환영합니다.",
            "길드 생성이 완료 되었습니다.",
    
            "업데이트예정", //20
            "생성&가입 메뉴에 길드 공개 여부",
            "한글 12자 이내로 길드 설명 문구를 입력하세요.\n(특수문자 입력 불가능)",
            "이미 소속되어진 길드가 있습니다.",
            "길드 탈퇴 후 만 하루가 지나야지만 새로운 길드에 가입하실 수 있습니다.",
    
            "{0} 길드에 가입하시겠습니까?", //25
            "길드 탈퇴",
            "길드 탈퇴시 만 하루 동안\n다른 길드에 가입하실 수 없습니다.\n\n<color=#ff0000ff>탈퇴하시겠습니까?</color>",
            "{0}길드에 가입했습니다.",
            "길드를 탈퇴하였습니다.",
    
            "초대하실 유저의 닉네임을\n입력해 주세요.", //30
            "'{0}'님에게 길드 초대를 보냈습니다.",
            "검색하신 닉네임을 찾을 수 없습니다.\n다시 입력해주세요.",
            "'{0}'님은 이미 가입되어진 길드가 있습니다. 가입된 길드가 없는 유저만 초대하실 수 있습니다.",
            "{0} 길드원을\n길드에서 강제탈퇴 시키겠습니까?",
    
            "'{0}'님으로 부터\n'{1}'길드 가입 초대장을 받았습니다.\n수락하시겠습니까?", //35
            "길드 초대장",
            "길드인원: {0} / {1}",
            "소속되어진 길드에서 탈퇴되었습니다.",
            "길드원 최대 인원을 초과 하였습니다.",
    
            "출석하셨습니다.\n오늘도 길드원들과 좋은 하루 보내세요.", //40
            "길드 출석 인원이 {0}명을 넘으면\n\n{1}물방울을 받을 수 있습니다.",
            "오늘 모든 길드원들이 출석을 마쳐\n\n모든 보상을 받았습니다.",
            "오늘 출석 : {0}",
            "현재 길드원 {0}/50",
    
            "길드 랭킹 데이터가 존재하지 않습니다.", //45
            "길드랭킹 종료까지 {0} 남음",
            "매 시각 30분에 한번씩 갱신됩니다.",
            "<color=#ff0000ff> <출석></color>",
            "",
    };
    #endregion

    #region Friend UI
    public static List<string> FriendText = new List<string>();
    #endregion

    #region CompleteTimeString
    public static List<string> CompleteTimeText = new List<string>();
    #endregion

    #region UnitStatString
    public static List<string> UnitBaseStaText = new List<string>();
    #endregion

    #region Inform string
    /// <summary>
    /// Format patterns: index 0 with 10 and 5 gives "10(+5)", index 1 with the same gives
    /// "10%(+5%)".
    /// </summary>
    public static string[] ItemInfoText = 
    {
        "{0}(+{1})",
        "{0}%(+{1}%)",
        "{0}%",
        "+{0}%",
        "-{0}%",
    };
    #endregion

    #region Replace String
    public static string[] UnitSkillInfoKey = 
    {
        "%d",
        "%v1",
        "%v2",
        "%v3",
        "%tv1",
        "%tv2",
        "%tv3",
    };
    #endregion

    #region FormatParam
    public static string ReadyEffectPathForm = "Effect_Kakao/Ready/{0}";
    public static string StateEffectPathForm = "Effect_Kakao/State/{0}";
    public static string EtcEffectPathForm = "Effect_Kakao/EtcEffect/{0}";
    public static string BuffEffectPathForm = "Effect_Kakao/BuffEffect/{0}";
    public static string ItemGradeSpNameForm = "Item_0{0}";
    public static string RaidItemGradeSpNameFrom = "RaidItem_0{0}";
    /// <summary>
    /// Indexed by the animation state number shown in the trailing comments; indexes 0 and 10 are
    /// null, and several states share "Idle" or "Skill1".
    /// </summary>
    public static string[] Unit_AniName =
    {
            null,
            "Idle",         //    IDLE    = 1,
            "Run",          //    RUN,
            "Hit",          //    HIT,
            "Idle",         //    READY = 4,
            "Atk1",         //    ATK1,
            
            "Skill1",       //    SKILL,
            "Die",          //    DIE,
            "Appearance",   //    APPEARANCE,
            "Idle",         //    IDLE2,
            null,           // SKILLREADY1 = 10,
            
            "Idle",         // SKILLREADY2 = 11,
            "Victory",      // VICTORY,
            "Ui_idle1",     // UI_IDLE,
            "Ui_Appearance",// UI_APPEARANCE,
            "Spell",        // SPELL,
            
            "Skill1",       //SKILLREADY6,
    };
    /// <summary>
    /// The card path helpers place a table ID in {0} of these three templates.
    /// </summary>
    public static string UnitCardPathFormat = "UnitCardTex/{0}";
    public static string SmallUnitCardPathFormat = "UnitCardTex/Small/{0}";
    public static string EquipmentCardPathFormat = "EnchantCardTex/{0}";
    #endregion

    #region Point Icon by ItemID
    /// <summary>
    /// Indexed by the point or item ID shown in the comments; SmallPointIconName uses the same
    /// indexes, so the two arrays must keep equal order and length. Indexes 16 and 18 are empty
    /// names.
    /// </summary>
    public static string[] PointIconName = new string[]
    {
        "Battle 12",        //None =0
        "CommonIcon_37",    //Gold
        "CommonIcon_40",    //Gem
        "CommonIcon_38",    //Water
        "CommonIcon_39",    //Friend
        
        "CommonIcon_36",    //Important
        "Mon6Tk",           //HeartStone
        "Post_04",          //Potion_XP
        "Mon4Tk",           //Classup_Per
         "Mon5Tk",          //MaterialPayment
        
        "Mon3NmTk",         //BossAttack
        "Mon4NmTk",         //BossDefence
        "Mon5NmTk",         //BossInitialAtt
        "CommonIcon_29",    //BlackCoin
        "CommonIcon_blarkcoin_2",
        
        "Mon3Tk",           //Transcendence
        "",
        "CommonIcon_Tickets",
        "",
        "CommonIcon_58",
      
        "CommonIcon_59",
        "CommonIcon_63",
    };

    public static string[] SmallPointIconName = new string[]
    {
        "CommonIcon_08",    //None =0
        "CommonIcon_05",    //Gold
        "CommonIcon_07",    //Gem
        "CommonIcon_06",    //Water
        "CommonIcon_39",    //Friend
        
        "CommonIcon_36",    //Important
        "Mon6Tk",           //HeartStone
        "Post_04",          //Potion_XP
        "Mon4Tk",           //Classup_Per
        "Mon5Tk",          //MaterialPayment
        
        "Mon3NmTk",         //BossAttack
        "Mon4NmTk",         //BossDefence
        "Mon5NmTk",         //BossInitialAtt
        "CommonIcon_29",    //BlackCoin
        "CommonIcon_blarkcoin",
        
        "Mon3Tk",           //Transcendence
        "",
        "CommonIcon_Tickets",
        "",
        "CommonIcon_58",
      
        "CommonIcon_59",
        "CommonIcon_63",
    };
    #endregion

    #region Debug
    /// <summary>
    /// Matches any single character outside ASCII letters and digits, Hangul syllables and the CJK
    /// ideograph range, so spaces, punctuation and symbols all count as special.
    /// </summary>
    private static string specialStr = "[^a-zA-Z0-9가-힣一-龥]";
    /// <summary>
    /// Shared by every path and sprite-name helper; each clears it before writing.
    /// </summary>
    public static StringBuilder commonStringBuilder = new StringBuilder(32);

    /// <summary>
    /// Returns true when at least one character matches specialStr; an empty string has none and
    /// gives false.
    /// </summary>
    public static bool CheckingSpecialText(string txt)
    {
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(specialStr);
        return regex.IsMatch(txt);
    }

    /// <summary>
    /// Counts display width from the UTF-8 bytes: a printable ASCII byte (32 to 126) counts 1, and
    /// any other byte is taken as the start of a three-byte character that counts 2. For "ab가" the
    /// bytes are two ASCII plus three for the syllable, giving 1 + 1 + 2 = 4.
    /// </summary>
    public static int getByteString(string str)
    {
        byte[] byteStr = System.Text.Encoding.UTF8.GetBytes(str);

        int resultCount = 0;
        int i = 0;
        int size = byteStr.Length;
        while (i < size)
        {
            int temp = byteStr[i];

            if (temp >= 32 && temp <= 126) //영문 체크
            {
                i = i + 1;
                resultCount = resultCount + 1;
            }
            else // 오리지널 string은 3 byte씩 잡아먹으니 한글이면 3byte씩 넘김
            {
                // Skips the rest of the assumed three-byte sequence in one step.
                i = i + 3;
                resultCount = resultCount + 2;
            }
        }

        return resultCount;
    }

    /// <summary>
    /// Validates a nickname by two measures: bytelen is the character count and len is the weighted
    /// width from getByteString. Empty or null input leaves both at 0 and takes the too-short
    /// branch. For example "가" has 1 character and fails as too short, while "가나" has 2 characters
    /// and width 4 and passes on length. Any failure shows one alert popup; the result is true only
    /// when no message was set.
    /// </summary>
    public static bool checkUserNickStr(string _text)
    {
        int len = 0;
        int bytelen = 0;
        if (!string.IsNullOrEmpty(_text))
        {
            len = getByteString(_text);
            bytelen = _text.Length;
        }

        string popuptext = string.Empty;
        if (bytelen < 2 || len < 3)
        {
            // Too short: fewer than 2 characters or width under 3, so "ab" (width 2) fails here.
            popuptext = TextData.TitleText[3] + TextData.TitleText[7];
        }
        else if (bytelen > 9 || len > 12)
        {
            // Too long: more than 9 characters or width over 12, so seven Hangul syllables (width
            // 14) fail here.
            popuptext = TextData.TitleText[4] + TextData.TitleText[7];
        }
        else if (TextData.CheckingSpecialText(_text))
        {
            // The special-character check runs only after both length checks pass, so an input
            // fails on at most one rule and shows one message.
            popuptext = TextData.TitleText[6];
        }

        if (popuptext != string.Empty)
        {
            PopUpManager.instance.addAlertPopDialog(popuptext);
        }
        return popuptext == string.Empty;
    }

    #endregion

    #region UI string
    /// <summary>
    /// Wraps the text in bold and a rich-text color tag: Red("5") gives
    /// "&lt;b&gt;&lt;color=#ff0000ff&gt;5&lt;/color&gt;&lt;/b&gt;". The other four helpers differ
    /// only in the color value.
    /// </summary>
    public static string Red(string _text)
    {
        return string.Format("<b><color=#ff0000ff>{0}</color></b>", _text);
    }
    public static string Yellow(string _text)
    {
        return string.Format("<b><color=#ffff00ff>{0}</color></b>", _text);
    }
    public static string Green(string _text)
    {
        return string.Format("<b><color=#00ff00ff>{0}</color></b>", _text);
    }
    public static string Blue(string _text)
    {
        return string.Format("<b><color=#0000ffff>{0}</color></b>", _text);
    }
    public static string White(string _text)
    {
        return string.Format("<b><color=#ffffffff>{0}</color></b>", _text);
    }
    #endregion

    #region US string
    /// <summary>
    /// False for an empty string, the NullText marker and the all-zero datetime string; any other
    /// value, including null, gives true.
    /// </summary>
    public static bool TimeNullCheck(string _time)
    {
        return _time != string.Empty && _time != TextData.NullText && _time != "0000-00-00 00:00:00";
    }

    /// <summary>
    /// Picks the largest unit whose total is at least 1 and truncates to an integer: 1 day 5 hours
    /// gives 1 with the day suffix, 90 minutes gives 1 with the hour suffix, 40 seconds gives 40
    /// with the seconds suffix. A negative span fails every test and ends in the seconds branch
    /// with a negative number.
    /// </summary>
    public static string TimeLeftString(System.TimeSpan _time)
    {
        string _text = string.Empty;
        if (_time.TotalDays >= 1)
        {
            _text = (int)_time.TotalDays + CompleteTimeText[8];
        }
        else if (_time.TotalHours >= 1)
        {
            _text = (int)_time.TotalHours + CompleteTimeText[9];
        }
        else if (_time.TotalMinutes >= 1)
        {
            _text = (int)_time.TotalMinutes + CompleteTimeText[10];
        }
        else
        {
            _text = (int)_time.TotalSeconds + CompleteTimeText[11];
        }

        // Only the Korean locale gets the extra CompleteTimeText[12] suffix after the number and
        // unit.
        if (GameData.LocaleCode == LOCALCODE.KR) { _text += CompleteTimeText[12]; }
        return _text;
    }

    /// <summary>
    /// Same unit choice as the TimeSpan overload, measured from TimeManager.instance.Now to
    /// _Endtime, but it never appends the Korean suffix.
    /// </summary>
    public static string TimeLeftString(System.DateTime _Endtime)
    {
        System.TimeSpan time = _Endtime - TimeManager.instance.Now;

        string _text = string.Empty;
        if (time.TotalDays >= 1)
        {
            _text = (int)time.TotalDays + CompleteTimeText[8];
        }
        else if (time.TotalHours >= 1)
        {
            _text = (int)time.TotalHours + CompleteTimeText[9];
        }
        else if (time.TotalMinutes >= 1)
        {
            _text = (int)time.TotalMinutes + CompleteTimeText[10];
        }
        else
        {
            _text = (int)time.TotalSeconds + CompleteTimeText[11];
        }

        return _text;
    }
    #endregion

    #region Parsing
    public static string JSONFileTitle = "Defence";

    /// <summary>
    /// Expects a JSON object whose JSONFileTitle key holds an object, which in turn holds an array
    /// under fieldName; the casts throw if the shape differs or a key is missing. Null or empty
    /// text returns null without parsing.
    /// </summary>
    public static List<object> parsingJsonToList(string dataTxt, string fieldName)
    {
        if (!string.IsNullOrEmpty(dataTxt))
        {
            var result = (Dictionary<string, object>)Json.Deserialize(dataTxt);
            var value = (Dictionary<string, object>)result[JSONFileTitle];

            return (List<object>)value[fieldName];
        }

        return null;
    }

    /// <summary>
    /// Loads "TextData_" plus the locale code, then appends each entry's Text to the list chosen
    /// from its IDX. Entries go in file order, and the lists are only appended to here, so calling
    /// it again adds a second copy after the first. Only StageNameText is cleared, and only for the
    /// GALDAVIA locale.
    /// </summary>
    public static void LoadTextData(string localeCode)
    {
        var textList = parsingJsonToList(ResourceManager.instance.LoadLocalText("TextData_" + localeCode), "TextData");

		string idxTitle = "IDX";
		string textTitle = "Text";

        if (textList != null)
        {
            int index = 0;
            TextType type = TextType.BattleText;
            foreach (var value in textList)
            {
                var item = (Dictionary<string, object>)value;

                index = System.Convert.ToInt32(item[idxTitle]);
                // The category is IDX divided by 128, so IDX 300 gives 2 and IDX 127 gives 0; the
                // low seven bits are not used for placement.
                type = (TextType)(index >> 7);

                List<string> text = null;
                switch (type)
                {
                    case TextType.loadingMent:     text = loadingMent;     break;
                    case TextType.AITypeText:      text = AITypeText;      break;
                    case TextType.UserPointText:   text = UserPointText;   break;
                    case TextType.GlovalText:      text = GlovalText;      break;
                    case TextType.PopUpText:       text = PopUpText;       break;
                    case TextType.ShopText:        text = ShopText;        break;
                    case TextType.PostText:        text = PostText;        break;
                    case TextType.MissionText:     text = MissionText;     break;
                    case TextType.TitleText:       text = TitleText;       break;
                    case TextType.NetErrText:      text = NetErrText;      break;                    
                    case TextType.UnitUI:          text = UnitUI;          break;
                    case TextType.BattleText:      text = BattleText;      break;
                    case TextType.CompleteTimeText:        text = CompleteTimeText; break;
                    case TextType.unitStatInfoTitle:       text = unitStatInfoTitle;       break;
                    case TextType.itemGradeName:   text = itemGradeName;       break;
                    case TextType.itemClassName:   text = itemClassName;       break;
                    case TextType.itemMainAttName: text = itemMainAttName;     break;
                    case TextType.itemOptionName:  text = itemOptionName;      break;
                    case TextType.RankText:        text = RankText;            break;
                    case TextType.FriendText:      text = FriendText;         break;
                    case TextType.UnitBaseStaText:      text = UnitBaseStaText; break;

                    // A category with no list here is logged and its entry dropped, so later
                    // entries still load.
                    default:
                        text = null;
                        Debug.LogError("Not Define TextType " + type);
                        break;
                }

                if (text != null)
                {
                    // The Text value is stored through ToString, so numeric JSON values are kept
                    // as their string form.
                    text.Add(item[textTitle].ToString());
                }
            }
        }

        if (GameData.LocaleCode == LOCALCODE.KR)
        {
            // Appended after the file's entries, so in the Korean locale it takes the index just
            // past the last loaded UserPointText entry.
            UserPointText.Add("은방울 티켓");
        }

        if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
        {
            StageNameText.Clear();
            var stageJson = ResourceManager.instance.LoadLocalText("StageText");
            if (!string.IsNullOrEmpty(stageJson))
            {
                var nameTextResult = (Dictionary<string, object>)Json.Deserialize(stageJson);
                var nameVlaue = (Dictionary<string, object>)nameTextResult[JSONFileTitle];
                var nameList = (List<object>)nameVlaue["StageText"];

                foreach (var value in nameList)
                {
                    var item = (Dictionary<string, object>)value;
                    // Keys are the IDX values as strings; a repeated IDX makes Dictionary.Add
                    // throw and stops loading the remaining stage names.
                    StageNameText.Add(item[idxTitle].ToString(), item[textTitle].ToString());
                }
            }
        }
    }

    /// <summary>
    /// Filled only for the GALDAVIA locale; stays empty otherwise.
    /// </summary>
    public static Dictionary<string, string> StageNameText = new Dictionary<string, string>();

    #endregion
}
