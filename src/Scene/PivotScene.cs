/*
 * Scene base with a static Instance slot and a static scene type and option; its Update does
 * nothing.
 */
using UnityEngine;
using System;
using Effect;
using Spine.Unity;
using Message.Module.Authentication;

using Util;


namespace Scene
{
    public class PivotScene : Base
    {
        public static PivotScene Instance = null;
        public static Type SceneType = null;

        public static Base.Option SceneOption = null;

        protected void Update()
        {

		}
	}
}
