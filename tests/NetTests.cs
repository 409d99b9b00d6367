/*
 * Checks two client networking helpers. A raid unit sync packet written field by field with
 * NETPACKET.InPutByte is parsed by RaidPacketData and written back byte for byte. URLData.getURL
 * builds a request's address from the web server root, a category segment and the request name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NetTests
{
	[Fact]
	public void RaidUnitSyncPacketReadsBackTheSameValues()
	{
		byte[] sent = new byte[64];
		int length = 0;
		NETPACKET.InPutByte(sent, ref length, 321);
		NETPACKET.InPutByte(sent, ref length, new Vector3(1.5f, -2f, 3f));
		NETPACKET.InPutByte(sent, ref length, new Vector3(0f, 90f, 0f));
		NETPACKET.InPutByte(sent, ref length, (int)AniState.ATTACK);
		NETPACKET.InPutByte(sent, ref length, (int)AIState.MOVE);
		int read = 0;
		RaidPacketData unit = new RaidPacketData(sent, ref read);
		// The parser consumes exactly the bytes written, even though both 64-byte buffers are
		// larger than needed.
		Assert.Equal(length, read);
		Assert.Equal(321, unit.currentHp);
		Assert.Equal(new Vector3(1.5f, -2f, 3f), unit.localPosition);
		Assert.Equal(new Vector3(0f, 90f, 0f), unit.localEulerAngles);
		Assert.Equal(AniState.ATTACK, unit.AniState);
		Assert.Equal(AIState.MOVE, unit.AiState);
		byte[] again = new byte[64];
		int written = 0;
		unit.GetByteData(again, ref written);
		Assert.Equal(sent.Take(length), again.Take(written));
	}

	[Fact]
	public void GetUrlSendsARequestToItsCategory()
	{
		URLData.WebServerURL = "http://127.0.0.1:1";
		Assert.Equal("http://127.0.0.1:1/DRF/GetVersion/", URLData.getURL(NetRequest.GetVersion));
		Assert.Equal("http://127.0.0.1:1/Guild/CreateGud/", URLData.getURL(NetRequest.CreateGud));
		Assert.Equal("http://127.0.0.1:1/Friend/FrnLst/", URLData.getURL(NetRequest.FrnLst));
	}
}
