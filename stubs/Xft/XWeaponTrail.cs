// Stand-in for Xft.XWeaponTrail (an outside sword-trail effect; nothing is drawn here): the game
// only switches the trail off, so the component just remembers whether it is on.
using UnityEngine;

namespace Xft
{
	public class XWeaponTrail : MonoBehaviour
	{
		bool m_bActive = true;

		public void Deactivate()
		{
			m_bActive = false;
		}
	}
}
