// Stand-in for the in-app store plug-in (GoogleIAB). Nothing is sold here: a purchase answers
// unpaid, as the store does when nothing is bought, by sending failed_purchase to the object tagged
// GameState. Only a test's own call to answerPaid makes the next purchase answer paid.
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public static class GoogleIAB
{
	static bool s_paid;

	/// <summary>Nothing to connect to here.</summary>
	public static void init( string publicKey )
	{
	}

	/// <summary>For a test only: the next purchase answers paid.</summary>
	public static void answerPaid()
	{
		s_paid = true;
	}

	public static void purchaseProduct( string sku )
	{
		bool paid = s_paid;
		s_paid = false;
		GameObject state = GameObject.FindWithTag( "GameState" );
		if ( state == null ) return;
		if ( paid )
		{
			state.SendMessage( "success_purchase", new GooglePurchase { productId = sku }, SendMessageOptions.DontRequireReceiver );
		}
		else
		{
			state.SendMessage( "failed_purchase", "purchase failed: not paid", SendMessageOptions.DontRequireReceiver );
		}
	}
}
