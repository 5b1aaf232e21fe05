/*
 * Empty child panel with only a parameterless constructor.
 */
using UnityEngine.UI;
using UnityEngine;
using Data;

namespace UI.PiratesManage
{
    public class LeftPiratesPreset : ChildPanel
    {
        public LeftPiratesPreset()
        {

        }
    }
}
