/*
 * Implements InAppBase for a native store payment plugin: Init and each purchase register this
 * object's handlers on NativeListener, then call NativeBinding. A purchase picks a product code
 * and a price by the same index from two parallel arrays. The native side answers through listener
 * callbacks carrying JSON strings. Completion, cancel and error results are unpacked and forwarded
 * to InAppManager as SUCCESS, CANCLE or FAIL, while the product-info, payment-sequence and receipt
 * callbacks only log.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class NStoreInApp : InAppBase
{
    public const string appCode = "YOUR_APP_CODE";

    /// <summary>
    /// Product codes, one per item; entry i must match entry i in InappPrice, since both are read
    /// with the same index.
    /// </summary>
    private string[] InappCode = new string[]
    {
	    "1000011600",	//1
	    "1000011601",	//2
	    "1000011602",	//3
		"1000011603",	//4
		"1000011604",	//5
		"1000011605",	//6
		"1000011606",	//7
		"1000011607",	//8
		"1000011608",	//9
		"1000011612",	//10
		"1000011609",	//11
		"1000011610",	//12
		"1000011611",	//13
		"1000011613",	//14
		"1000011614",	//15
		"1000011615",	//16
		"1000011752",	//17
    };

    /// <summary>
    /// Prices paired by position with InappCode; both arrays hold 17 entries, so valid indexes run
    /// 0 to 16.
    /// </summary>
    int[] InappPrice = new int[] { 3300, 5500, 11000, 27500, 55000, 110000, 27500, 55000, 110000, 77000, 11000, 27500, 110000, 11000, 27500, 9900, 5000 };
    
    public static string iapKey
    {
        get
        {
            if (GameData.ProductVersion)
            {
                return "YOUR_PRODUCTION_IAP_KEY";
            }
            else
            {
                return "YOUR_TEST_IAP_KEY";
            }
        }
    }

	// Use this for initialization
    public override void Init()
    {
        // Handlers are attached before the native init call, so any callback it raises already has
        // a target.
        Setdelegate();
        NativeBinding.NstoreInappInit();
    }

    public void Setdelegate()
    {
        // Plain assignment replaces any earlier handler, so repeated calls do not stack duplicate
        // callbacks.
        NativeListener.instance.N_onPaymentCompletedEvent = new NaverCashResultDelegate(onPaymentCompleted);
        NativeListener.instance.N_onReceivedProductInfosEvent = new NaverCashResultDelegate(onReceivedProductInfos);
        NativeListener.instance.N_onReceivedPaymentSeqEvent = new NaverCashResultDelegate(onReceivedPaymentSeq); ;
        NativeListener.instance.N_onReceivedReceiptEvent = new NaverCashResultDelegate(onReceivedReceipt);
        NativeListener.instance.N_onPaymentCanceledEvent = new NaverCashResultDelegate(onPaymentCanceled);
        NativeListener.instance.N_onErrorEvent = new NaverCashResultDelegate(onError);
    }


    public override void GetProductID()
    {

    }
	
    public override void CallInAppPayment(int _index)
    {
        // Re-registers handlers before paying; for example _index 0 sends code 1000011600 with
        // price 3300, and an index above 16 throws.
        Setdelegate();
        int price = InappPrice[_index];
        string code = InappCode[_index];
        NativeBinding.NStoreInappPayment(code, price);
    }

    public override void GetInappReceipt()
    {
    }

    public void onPaymentCompleted(string _result)
    {
        Dictionary<string, object> result = Json.Deserialize(_result) as Dictionary<string, object>;
        string _cash = JsonDecode.toString("result", result);

        // extraValue arrives as a JSON string inside the JSON, so it is deserialized a second time
        // to reach the signature.
        Dictionary<string, object> extraValue = Json.Deserialize(JsonDecode.toString("extraValue", result)) as Dictionary<string, object>;
        string sign = JsonDecode.toString("signature", extraValue);

        InAppManager.instance.ReceiveInappResult(InAppResult.SUCCESS, _cash, sign);
        UnityEngine.Debug.Log("onPaymentCompleted == " + _result);
    }

    public void onReceivedProductInfos(string _result)
    {
        UnityEngine.Debug.Log("onReceivedProductInfos == " + _result);
    }

    public void onReceivedPaymentSeq(string _result)
    {
        UnityEngine.Debug.Log("onReceivedPaymentSeq == " + _result);
    }

    public void onReceivedReceipt(string _result)
    {
        UnityEngine.Debug.Log("onReceivedReceipt == " + _result);
    }

    public void onPaymentCanceled(string _result)
    {
        // Empty input returns without notifying InAppManager.
        if (string.IsNullOrEmpty(_result))
        {
            return;
        }

        UnityEngine.Debug.Log("onPaymentCanceled == " + _result);        
        Dictionary<string, object> result = Json.Deserialize(_result) as Dictionary<string, object>;
        string message = string.Empty;

        if (result != null && result.ContainsKey("result"))
        {
            string errorStr = result["result"].ToString();

            if (!string.IsNullOrEmpty(errorStr))
            {
                // The result field is itself a JSON string holding the error details.
                Dictionary<string, object> error = Json.Deserialize(errorStr) as Dictionary<string, object>;

                if (error.ContainsKey("message"))
                {
                    message = JsonDecode.toString("message", error);
                }
            }
        }

        
        // A fixed cancel message is used when none could be read.
        if (string.IsNullOrEmpty(message))
        {
            message = "구매가 취소 되었습니다.";
        }

        InAppManager.instance.ReceiveInappResult(InAppResult.CANCLE, message);
    }

    public void onError(string _result)
    {
        UnityEngine.Debug.Log("onError == " + _result);
        Dictionary<string, object> resultDic = Json.Deserialize(_result) as Dictionary<string, object>;

        // Same nested layout as the cancel case: result holds a JSON string whose message is
        // reported as the failure.
        Dictionary<string, object> error = Json.Deserialize(resultDic["result"].ToString()) as Dictionary<string, object>;
        string message = error["message"].ToString();
        
        
        InAppManager.instance.ReceiveInappResult(InAppResult.FAIL, message);
    }
}
