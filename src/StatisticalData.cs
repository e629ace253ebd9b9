/*
 * Sends SDData records to TalkingData analytics, picking the call from dataID and the ID constants
 * inherited from StatisticalDataInterface. The static startData holds a pending tutorial-end
 * record. A tutorial start stores a copy of itself retagged as the end ID, and a later win or loss
 * sends that record first, so the tutorial mission is closed before the level result is reported.
 */
using UnityEngine;

public class StatisticalData :StatisticalDataInterface {

    /// <summary>
    /// Starts with dataID 0, so sending it does nothing until a tutorial start fills it in.
    /// </summary>
    public static SDData startData;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {	

    }
	
	public static void SendData(SDData data)
	{
        // A dataID of 0 marks an empty record, and its va would be null. Returning here is also
        // what makes the SendData(startData) calls below harmless when no tutorial is pending.
        if (data.dataID == 0)
        {
            return;
        }             

        int id = data.dataID;
        switch (id)
        {
            case TEST:
                Debug.Log("StatisticalData  Test id:" + id);
                break;
            case USE_PROPS:
                // Only the "+5步" prop is logged as a purchase of one item at price 25. Any other
                // prop becomes an event named by the id plus its name, so id 100 with name "Bomb"
                // gives "100Bomb", and a missing "name" key throws.
                if (data.va.ContainsKey("props") && data.va["props"].ToString() == "+5步")
                {
                    TDGAItem.OnPurchase("+5步" , 1 , 25 );

                }
                else
                {
                    TalkingDataGA.OnEvent(id.ToString() + data.va["name"], data.va);
                }

                break;
            case BUY_PROPS:
                // The "count" and "price" values must format as whole numbers, otherwise int.Parse
                // throws.
                TDGAItem.OnPurchase(id.ToString() + data.va["name"], int.Parse(data.va["count"].ToString()), int.Parse(data.va["price"].ToString()));
                break;

            case BILLING_SDK_BUY:
                string orderID = data.va["orderId"].ToString();
                if (string.IsNullOrEmpty(orderID))
                {
                    // Random.Range with int arguments excludes the upper bound, so a missing order
                    // id becomes a random number from 100000 to 999999999.
                    orderID = UnityEngine.Random.Range(100000, 1000000000).ToString();
                }
                // This case reads the key "Count" with a capital C, unlike the "count" used for
                // BUY_PROPS.
                TDGAVirtualCurrency.OnChargeRequest(orderID, data.va["name"].ToString(),
                    int.Parse(data.va["price"].ToString()), "CNY",
                    int.Parse(data.va["Count"].ToString()), "MONEY");
                // The request and the success are reported together, so every charge sent here is
                // recorded as completed.
                TDGAVirtualCurrency.OnChargeSuccess(orderID);
                break;

            case GAME:
                {
                    TDGAMission.OnBegin("StartGame_rank" + data.va["GameRank"]);
                    break;
                }
            case GAME_LOSE:
                {
                    // Flushes any pending tutorial-end record before the level result is reported.
                    SendData(startData);
                    TDGAMission.OnFailed("LOSE_rank" + data.va["GAME_LOSE"], "lose");
                    break;
                }
            case GAME_WIN:
                {
                    SendData(startData);
                    TDGAMission.OnCompleted("WIN_rank" + data.va["GAME_WIN"]);
                    break;
                }
            case GAME_Tutorial_start:
                {

                    TDGAMission.OnBegin("" + data.va["TutorialIndex"].ToString());
                    // SDData is a struct, so this changes only the local copy that is stored next.
                    // The va dictionary is still the same object the caller holds.
                    data.dataID = GAME_Tutorial_end;
                    startData = data;
                    break;
                }
            case GAME_Tutorial_end:
                {

                    TDGAMission.OnCompleted("" + data.va["TutorialIndex"].ToString());
                    // Resets to an empty record so later wins and losses skip the tutorial flush.
                    startData = new SDData();
                    break;
                }
            default:
                // Any other ID is sent as an event named by its number, so 311 is logged as "311".
                TalkingDataGA.OnEvent(id.ToString(), data.va);
                break;
        }
    }
}
