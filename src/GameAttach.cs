/// <summary>
/// Maps each GAMEATTACH value, by its integer value, to localized text through two parallel lookup
/// tables, one for the name and one for the count format. The time-based kinds are formatted as
/// hours, minutes and seconds before being inserted into their format string.
/// </summary>
public class GameAttach
{
	static int[] m_aNameTID = new int[]
	{
		11,
		12,
		13,
		14,
		16,
		17,
		18,
		19,
		1827,
		20,
		21,
		22,
		20,
		21,
		23,
		24
	};

	static int[] m_aCountFormTID = new int[]
	{
		26,
		27,
		28,
		29,
		30,
		31,
		32,
		1834,
		36,
		37,
		38,
		39,
		37,
		38,
		42,
		43
	};

	static public string Name( GAMEATTACH eAttach )
	{
		return LocaleManager.Instance.Text( m_aNameTID[ (int)eAttach ] );
	}

	static public string CountForm( GAMEATTACH eAttach )
	{
		return LocaleManager.Instance.Text( m_aCountFormTID[ (int)eAttach ] );
	}

	static public string CountForm( GAMEATTACH eAttach, decimal mValue )
	{
		switch (eAttach)
		{
		case GAMEATTACH.BUFF:
		case GAMEATTACH.AUTOWEAPONUPGRADE:
		case GAMEATTACH.PASSION:
		case GAMEATTACH.SHOPBUFF:
		case GAMEATTACH.SHOPAUTOWEAPONUPGRADE:
		case GAMEATTACH.SLATEX2:
		case GAMEATTACH.EXPX2:
		{
			// TimeSpan.Hours excludes whole days, so 90000 seconds (25 hours) formats as 01:00:00.
			System.TimeSpan mSpan = System.TimeSpan.FromSeconds( (double)mValue );		
			string kString = string.Format("{0:D2}:{1:D2}:{2:D2}",mSpan.Hours, mSpan.Minutes, mSpan.Seconds); 
			return string.Format( LocaleManager.Instance.Text( m_aCountFormTID[ (int)eAttach ] ), kString);
		}
		default:
			return string.Format( LocaleManager.Instance.Text( m_aCountFormTID[ (int)eAttach ] ), mValue.ToString() );
		}
	}



	static public bool CheckAmountChange( decimal[] aCheckTarget )
	{
		// Returns true on the first non-zero amount; an empty array returns false.
		for( int i = 0; i < aCheckTarget.Length; ++i )
		{
			if( aCheckTarget[ i ] != 0 )
			{
				return true;
			}
		}

		return false;
	}
}
