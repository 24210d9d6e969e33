/*
 * Adds no behaviour to PanelGameEvents and only gives this panel its own type.
 */
using UnityEngine;
using Dorreria.Games.Base;
using Framework.UI;
using UnityEngine.UI;

namespace Dorreria.Games.Manager
{
	public class CinematicEndPanel : PanelGameEvents
	{

	}
}
