/*
 * Guards a value by storing its AES_encrypt output as a checksum and comparing later encryptions
 * with it. A mismatch logs an error, closes the socket and quits. With the flag off, both checks
 * do nothing.
 */
using UnityEngine;

public class MemoryCheck
{
	private string CheckSum = string.Empty;
    private bool MemoryCheckFlag = true;

	public MemoryCheck()
	{
		
	}

    public void NeMoryCheck(bool _check)
    {
        MemoryCheckFlag = _check;
    }

	private string CheckData(string _data)
	{
		return AES256Cipher.AES_encrypt(_data);
	}

	public void SetCheckSum(string _data)
	{
        if (!MemoryCheckFlag) // 메모리 체크가 불필요 하면 리턴
            return;

		CheckSum = CheckData(_data);
	}

	public bool GetCheckSumErrCheck(string _data)
	{
        if (!MemoryCheckFlag) // 메모리 체크가 불필요 하면 리턴
            return false;

		if (CheckSum == string.Empty)
		{
			SetCheckSum(_data);
			return false;
		}
		else
		{
			if (CheckSum != CheckData(_data))
			{
				MemERROR();
				return true;
			}
		}

		return false;
	}

	private static void MemERROR()
	{
		Debug.LogError("MEMORY ERROR !!!!!!!!!!!!!!!");
		NetSockets.instance.NetClose();
		Main.instance.ApplicationQuit();
	}
}
