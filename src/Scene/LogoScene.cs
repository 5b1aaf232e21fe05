/*
 * Subclasses Base with only an empty constructor, adding no members of its own.
 */
using UnityEngine;

namespace Scene
{
	public class LogoScene : Base
	{
		public LogoScene () {
				// NOP
		}
	}
}
