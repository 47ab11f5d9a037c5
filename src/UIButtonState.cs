/*
 * This switches a button between on and off. It sets the click handler to the matching delegate
 * and sets every UIColorChange beneath it, inactive ones included, to ID 1 for on or 0 for off.
 * With no off delegate, turning it off clears the handler.
 */
using UnityEngine;

public class UIButtonState
{
	public static void OnOffButton( GameObject lpBtn, bool bOn, UIEventListener.VoidDelegate OnOnClickProc, UIEventListener.VoidDelegate OnOffClickProc = null )
	{
		if( lpBtn == null )
			return;

		if( bOn == true )
		{
			UIEventListener.Get( lpBtn ).onClick = OnOnClickProc;

			UIColorChange[] alpTarget = lpBtn.GetComponentsInChildren<UIColorChange>( true );
			for( int i = 0; i < alpTarget.Length; ++i )
				alpTarget[i].Change( 1 );
		}
		else
		{
			UIEventListener.Get( lpBtn ).onClick = OnOffClickProc;

			UIColorChange[] alpTarget = lpBtn.GetComponentsInChildren<UIColorChange>( true );
			for( int i = 0; i < alpTarget.Length; ++i )
				alpTarget[i].Change( 0 );
		}
	}
}
