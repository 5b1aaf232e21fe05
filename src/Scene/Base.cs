/*
 * Base class for scene scripts. It offers empty virtual hooks for setup, start, exit, and back and
 * menu input, plus nested option, resource and scene-name types.
 */
using UnityEngine;

namespace Scene
{
    public class Base : MonoBehaviour
    {
        public class Option
        {
        }

        public class Resource
        {
            public virtual void Init(Option baseOption)
            {
            }
        }

        //class 이름을 scene이름으로 활용한다는 개념...
        //scene 초기화 시켜주고 scene Exit
        //옵션이랑 Resource를 입력해준다.
        public virtual void Init(Option option, Resource resource)
        {

        }

        public virtual void OnSceneStart()
        {
        }

        /// <summary>
        /// Receives the next scene's type and option before the scene is left.
        /// </summary>
        public virtual void PreSceneExit(System.Type nextScene, Option nextSceneOption)
        {
        }

        /// <summary>
        /// By default any scene may exit; an override can return false instead.
        /// </summary>
        public virtual bool CanExit()
        {
            return true;
        }

        public virtual void TouchEscape()
        {
        }

        public virtual void TouchMenu()
        {
        }

        /// <summary>
        /// Attribute that carries a scene name string.
        /// </summary>
        public class SceneName : System.Attribute
        {
            public string Name;
            public SceneName(string name)
            {
                Name = name;
            }
        }
    }
}
