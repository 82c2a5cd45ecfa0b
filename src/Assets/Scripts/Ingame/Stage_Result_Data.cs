/*
 * Keeps the run's result counters in static properties and mirrors each tracked counter into
 * Stage_Result_Data_Verif. Each mutator caps its counter, then passes the old and new value to the
 * mirror. The mirror keeps every value in two arithmetic encodings and records an error when its
 * stored value doesn't match the old one. IsVerifyError then compares the mirror against the live
 * counters. ResetData must run before a run so that both sides start from matching values.
 */
using UnityEngine;

public class Stage_Result_Data : MonoBehaviour {

	public static bool IsEvent{ get; set;}

	public static System.DateTime EventEndDate{ get; set; }

	public static int EventID { get; set; }

	/// <summary>
	/// Setting the mirror's instance to null makes the next access build a fresh one. Its
	/// constructor stores stage -1, which matches clearStage here.
	/// </summary>
	public static void ResetData()
	{
		noOfEnemiesKilled = 0;
		noOfCoinsCollected = 0;
		noOfItemsCollected = 0;

		noOfUseBomb = 0;
		noOfUseMaxBomb = 0;

		clearStage = -1;

		noOfClimaxCombo = 0;
		noOfMaxClimaxCombo = 0;

		Stage_Result_Data_Verif.Instance = null;
	}

	#region noOfEnemiesKilled

	public static int noOfEnemiesKilled{ get; private set; }
	/// <summary>
	/// Every tenth kill (10, 20, ...) raises enemy levels unless level settings are disabled.
	/// </summary>
	public static void EnemyKill()
	{
		noOfEnemiesKilled ++;
		if (!StageManager.Instance.levelSetting_Disable && noOfEnemiesKilled % 10 == 0) {
			ActorManager.Instance.AddEnemyLevel(StageManager.Instance.levelSetting_10kills);
		}
	}

	#endregion

	#region noOfCoinsCollected

	public static int noOfCoinsCollected{ get; private set; }
	public static void CoinCollected(int noOfCoins)
	{
		int old_noOfCoinsCollected = noOfCoinsCollected;

		noOfCoinsCollected += noOfCoins;

		// Caps the total at 99,999,999: 99,999,990 plus 20 becomes 99,999,999.
		if(noOfCoinsCollected > 99999999){

			noOfCoinsCollected = 99999999;

		}

		// The mirror checks that its copy still equals the value before this change.
		Stage_Result_Data_Verif.Instance.SetScore(old_noOfCoinsCollected, noOfCoinsCollected);
	}

	#endregion

	#region noOfItemsCollected

	public static int noOfItemsCollected{ get; private set; }
	public static void ItemCollected()
	{
		noOfItemsCollected ++;
	}

	#endregion

	#region noOfUseBomb

	public static int noOfUseBomb{ get; private set;}
	public static void AddUseBomb()
	{
		int old_noOfUseBomb = noOfUseBomb;

		noOfUseBomb ++;

		if(noOfUseBomb > 9999){

			noOfUseBomb = 9999;

		}

		Stage_Result_Data_Verif.Instance.SetBomb(old_noOfUseBomb, noOfUseBomb);
	}

	#endregion

	#region noOfUseMaxBomb

	public static int noOfUseMaxBomb{ get; private set;}
	public static void AddUseMaxBomb()
	{
		int old_noOfUseMaxBomb = noOfUseMaxBomb;

		noOfUseMaxBomb ++;

		if(noOfUseMaxBomb > 9999){

			noOfUseMaxBomb = 9999;

		}

		Stage_Result_Data_Verif.Instance.SetMaxBomb(old_noOfUseMaxBomb, noOfUseMaxBomb);
	}

	#endregion

	#region clearStage

	public static int clearStage{ get; private set; }
	/// <summary>
	/// Called from StageManager.NextStage with the new clear count.
	/// </summary>
	public static void SetClearStage(int stage)
	{
		int old_clearStage = clearStage;

		clearStage = stage;

		Stage_Result_Data_Verif.Instance.SetStage(old_clearStage, clearStage);
	}

	#endregion

	#region noOfClimaxCombo

	public static int noOfClimaxCombo { get; private set; }
	public static void AddClimaxCombo()
	{
		int old_noOfClimaxCombo = noOfClimaxCombo;

		noOfClimaxCombo ++;

		if(noOfClimaxCombo > 9999){
			noOfClimaxCombo = 9999;
		}


		// A new best is sent to the mirror before the current combo, and each call checks its own
		// stored value.
		if(noOfClimaxCombo > noOfMaxClimaxCombo){
			int old_noOfMaxClimaxCombo = noOfMaxClimaxCombo;
			noOfMaxClimaxCombo = noOfClimaxCombo;
			
			Stage_Result_Data_Verif.Instance.SetMaxClimaxCombo(old_noOfMaxClimaxCombo, noOfMaxClimaxCombo);
		}

		Stage_Result_Data_Verif.Instance.SetClimaxCombo(old_noOfClimaxCombo, noOfClimaxCombo);
		
	}
	
	/// <summary>
	/// Resets the current combo only; the best combo is kept.
	/// </summary>
	public static void ClearClimaxCombo(){
		noOfClimaxCombo = 0;
		Stage_Result_Data_Verif.Instance.ClearClimaxCombo();
	}
	
	public static int noOfMaxClimaxCombo { get; private set; }

	#endregion
}

public class Stage_Result_Data_Verif{

	/// <summary>
	/// Takes the option selections at construction; IsVerifyError later compares them with the
	/// current selections.
	/// </summary>
	public Stage_Result_Data_Verif(){
		SetStage(-1);

		SetOption1((int)OptionSelectController.selectOption1);
		SetOption2((int)OptionSelectController.selectOption2);
	}

	private static Stage_Result_Data_Verif _instance = null;
	/// <summary>
	/// Created lazily on first access; ResetData sets it to null to start over.
	/// </summary>
	public static Stage_Result_Data_Verif Instance{
		get{
			if( _instance == null ) {
				_instance = new Stage_Result_Data_Verif();
			}
			
			return _instance;
		}
		set{
			_instance = value;
		}
	}

	private int score_0_0;
	private int score_0_1;
	private int score_1_0;
	private int score_1_1;
	private bool score_verify_error = false;

	private int bomb_0_0;
	private int bomb_0_1;
	private int bomb_0_2;
	private bool bomb_verify_error = false;

	private int bomb_1_0;
	private int bomb_1_1;
	private int bomb_1_2;
	private bool max_bomb_verify_error = false;

	private int op_0 = 0;
	private int op_1 = 0;

	private int st_0_0;
	private int st_0_1;
	private bool stage_verify_error = false;

	private int combo_0_0;
	private int combo_0_1;
	private bool combo_verify_error = false;


	private int max_combo_0_0;
	private int max_combo_0_1;
	private bool max_combo_verify_error = false;

	public int GetScore(){
		// For score 1000 the setter stores 42 and 2, then 11 and 23 with divisor 43. Both sums
		// give 1000 (2*479+42 and 23*43+11); if they differ, -1 comes back.
		int x = score_0_1 * 479 + score_0_0;
		int y = score_1_1 * (score_0_0 + 1) + score_1_0;

		if(x == y)
        return x;
        else
        return -1;
    }

	/// <summary>
	/// A mismatch sets a flag that stays set; the new score is stored anyway.
	/// </summary>
	public void SetScore(int old_score, int score){
		if(old_score != GetScore()){
            score_verify_error = true;
            Debug.LogError("SCORE VERIFY ERROR!!!");
        }

		score_0_0 = score % 479;
		score_0_1 = score / 479;

		int t = score_0_0 + 1;

		score_1_0 = score % t;
		score_1_1 = score / t;
    }
	

	public int GetBomb(){
		int x = bomb_0_0 / 8039;
		int y = bomb_0_1 * 2 + bomb_0_2;

		if(x == y)
        return x;
        else
        return -1;
    }

	/// <summary>
	/// For 5 this stores 40195, 2 and 1; the getter rebuilds 5 from both 40195/8039 and 2*2+1.
	/// </summary>
	public void SetBomb(int old_bomb, int bomb){
		if(old_bomb != GetBomb()){
            bomb_verify_error = true;
            Debug.LogError("BOMB VERIFY ERROR!!!");
        }

		bomb_0_0 = bomb * 8039;
		bomb_0_1 = bomb / 2;
		bomb_0_2 = bomb % 2;
    }

	public int GetMaxBomb(){
		int x = bomb_1_0 * 3 + bomb_1_1;
		int y = bomb_1_2 / 811;
		
		if(x == y)
		return x;
		else
		return -1;
	}

	/// <summary>
	/// For 7 this stores 2, 1 and 5677; the getter rebuilds 7 from 2*3+1 and 5677/811.
	/// </summary>
	public void SetMaxBomb(int old_maxBomb, int maxBomb){
		if(old_maxBomb != GetMaxBomb()){
            max_bomb_verify_error = true;
            Debug.LogError("MAX BOMB VERIFY ERROR!!!");
        }

		bomb_1_0 = maxBomb / 3;
		bomb_1_1 = maxBomb % 3;
		bomb_1_2 = maxBomb * 811;
    }

	public int GetOption1(){
		return op_0 - 8;
	}

	public int GetOption2(){
		return op_1 - 16;
	}

	/// <summary>
	/// Adds a fixed offset: option 2 is stored as 10 and read back as 2.
	/// </summary>
	public void SetOption1(int option){
		op_0 = option + 8;
	}
	
	public void SetOption2(int option){
		op_1 = option + 16;
	}

	private int GetStage(){
		return st_0_0 * 16 + st_0_1;
	}

	/// <summary>
	/// Integer division truncates toward zero, so -1 is stored as 0 and -1 and rebuilt as 0*16 + -1
	/// = -1.
	/// </summary>
	private void SetStage(int stage){
		st_0_0 = stage / 16;
		st_0_1 = stage % 16;
    }

	public void SetStage(int old_stage, int stage){
		if(old_stage != GetStage()){
            stage_verify_error = true;
        }
        SetStage(stage);
    }

	private int GetClimaxCombo(){
		return combo_0_0 * 16 + combo_0_1;
	}
	
	private void SetClimaxCombo(int combo){
		combo_0_0 = combo / 16;
		combo_0_1 = combo % 16;
    }

	public void SetClimaxCombo(int old_combo, int combo){
		if(old_combo != GetClimaxCombo()){
            combo_verify_error = true;
        }
        SetClimaxCombo(combo);
    }

	public void ClearClimaxCombo(){
		SetClimaxCombo(0);
	}

	private int GetMaxClimaxCombo(){
		return max_combo_0_0 * 16 + max_combo_0_1;
	}
	
	private void SetMaxClimaxCombo(int combo){
		max_combo_0_0 = combo / 16;
		max_combo_0_1 = combo % 16;
    }

	public void SetMaxClimaxCombo(int old_combo, int combo){
		if(old_combo != GetMaxClimaxCombo()){
            max_combo_verify_error = true;
        }
        SetMaxClimaxCombo(combo);
    }

	/// <summary>
	/// Returns true if any flag is set, or on the first decoded value that differs from its live
	/// counter or the current option selection.
	/// </summary>
	public bool IsVerifyError(){
		if(score_verify_error
		|| bomb_verify_error
		|| max_bomb_verify_error
		|| stage_verify_error
		|| combo_verify_error
		|| max_combo_verify_error
		){
		
			return true;
		
		}

		if(GetScore() != Stage_Result_Data.noOfCoinsCollected){
            Debug.LogError("SCORE VERIFY ERROR");
            return true;
        }

		if(GetBomb() != Stage_Result_Data.noOfUseBomb){
            Debug.LogError("BOMB VERIFY ERROR");
            return true;
        }

		if(GetMaxBomb() != Stage_Result_Data.noOfUseMaxBomb){
            Debug.LogError("MAX_BOMB VERIFY ERROR");
            return true;
        }

		if(GetStage() != Stage_Result_Data.clearStage){
            Debug.LogError("CLEAR STAGE VERIFY ERROR");
            return true;
        }

		if(GetOption1() != (int)OptionSelectController.selectOption1){
            Debug.LogError("OPTION1 VERIFY ERROR!!!");
            return true;
        }

		if(GetOption2() != (int)OptionSelectController.selectOption2){
            Debug.LogError("OPTION2 VERIFY ERROR!!!");
            return true;
        }

		if(GetClimaxCombo() != Stage_Result_Data.noOfClimaxCombo){
            Debug.LogError("CLIMAX COMBO VERIFY ERROR!!!");
            return true;
        }

		if(GetMaxClimaxCombo() != Stage_Result_Data.noOfMaxClimaxCombo){
            Debug.LogError("MAX CLIMAX COMBO VERIFY ERROR!!!");
            return true;
        }

		if(score_verify_error
		|| bomb_verify_error
		|| max_bomb_verify_error
		|| stage_verify_error
		|| combo_verify_error
		|| max_combo_verify_error
		){
		
			return true;
		
		}
		
		return false;

	}

}
