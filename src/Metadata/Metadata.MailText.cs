/*
 * Holds one mail text row with one string per language and picks the string for a given
 * SystemLanguage. The parameterless GetText uses the client's current language setting. The
 * substitute methods fetch that text and pass it to string.Format with the caller's arguments.
 * They skip formatting when the text is empty.
 */
namespace Metadata
{
    public class MailText : Metadata
    {
        [Key]public readonly int Index;
        
        public readonly string KR;
        public readonly string EN;
        public readonly string JP;
        public readonly string CN;
        public readonly string TW;

        
        
        /// <summary>
        /// Reads the language from ClientOption.Instance on each call, so the result follows that
        /// setting at call time.
        /// </summary>
        public string GetText()
        {
            return GetText(ClientOption.Instance.Language);
        }

        /// <summary>
        /// Languages with no case, for example French, fall through the switch and return
        /// string.Empty. Chinese and ChineseSimplified both map to CN.
        /// </summary>
        public string GetText(UnityEngine.SystemLanguage language)
        {
            var result = string.Empty;
            switch (language)
            {
                case UnityEngine.SystemLanguage.Korean:
                    result = KR;
                    break;

                case UnityEngine.SystemLanguage.English:
                    result = EN;
                    break;

                case UnityEngine.SystemLanguage.Chinese:
                case UnityEngine.SystemLanguage.ChineseSimplified:
                    result = CN;
                    break;

                case UnityEngine.SystemLanguage.ChineseTraditional:
                    result = TW;
                    break;

                case UnityEngine.SystemLanguage.Japanese:
                    result = JP;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Example: a text of "{0} gold" with arg0 100 gives "100 gold". An empty text is returned
        /// as it is, without calling string.Format.
        /// </summary>
        public string GetSubstituteText(object arg0)
        {
            string result = null;
            result = this.GetText();
            if (result != string.Empty)
            {
                result = string.Format(result, arg0);
            }
            return result;
        }
        
        
        public string GetSubstituteText(object arg0, object arg1)
        {
            string result = null;
            result = this.GetText();
            if (result != string.Empty)
            {
                result = string.Format(result, arg0, arg1);
            }
            return result;
        }

        public string GetSubstituteText(object arg0, object arg1, object arg2)
        {
            string result = null;
            result = this.GetText();
            if (result != string.Empty)
            {
                result = string.Format(result, arg0, arg1, arg2);
            }
            return result;
        }

        /// <summary>
        /// Overload resolution picks the fixed overloads above for one to three arguments, so this
        /// one serves four or more arguments or an explicit array.
        /// </summary>
        public string GetSubstituteText(params object[] args)
        {
            string result = null;
            result = this.GetText();
            if (result != string.Empty)
            {
                result = string.Format(result, args);
            }
            return result;
        }
    }
}
