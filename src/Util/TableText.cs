/*
 * Shows a table-driven string in a UI Text and can reveal it partially without breaking rich-text
 * tags. Init by category and index loads metadata, falling back to index 10 of the same category.
 * RefreshUI then sets the full text and splits it into plain-text units and "<...>" tag units.
 * SetStringLength rebuilds the visible string from those units, counting only plain characters
 * toward the length. Init(string) sets the text without building units, so SetStringLength relies
 * on an earlier RefreshUI.
 */
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.UI;
using UI;

namespace Util {
    public class TableText : UI.UI {
        public enum TextUnitType {
            Normal,
            Symbol
        }

        public class TextUnit {
            public string Text;
            public TextUnitType UnitType;
        }

        [SerializeField]
        public Enums.TextCategory Category;
        [SerializeField]
        public int Index;

        public string TextString;

        string[] SplitStrings;


        Metadata.Text metadata;

        [SerializeField]
        public Text Text;

        public int DisplayLength;

        TextUnit[] textUnits;

        /// <summary>
        /// Both lengths include tag characters, because Text.text holds the tags as well as the
        /// plain characters.
        /// </summary>
        public bool IsDone {
            get {
                return Text.text.Length >= TextString.Length;
            }
        }

        public Text GetTextComponent() {
            return Text;
        }

        /// <summary>
        /// Auto-initializes only when a category has been set in the inspector.
        /// </summary>
        void Awake() {
            Text = GetComponent<Text>();
            if (Text == null) {
                return;
            }
            if (Category != Enums.TextCategory.None) {
                Init(Category, Index);
            }
        }

        public void Init(Enums.TextCategory category, int index) {
            metadata = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(category, index));
            if (metadata == null) {
                metadata = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(category, 10));
            }
            if (metadata == null) {
                return;
            }
            RefreshUI();
        }

        public void Init(Metadata.Text metadata) {
            this.metadata = metadata;
            RefreshUI();
        }

        public void Init(string str) {
            TextString = str;
            Text.text = TextString;
        } 

        /// <summary>
        /// For "&lt;b&gt;Hi&lt;/b&gt; there" with length 1, the loop adds "&lt;b&gt;", then "H",
        /// and then appends "&lt;/b&gt;" because it is inside a tag, giving "&lt;b&gt;H&lt;/b&gt;".
        /// </summary>
        public void SetStringLength(int length) {
            string newString = string.Empty;
            bool isSymbol = false;

            // Capped at DisplayLength, the count of plain characters; a larger value shows the
            // whole string.
            length = Mathf.Min(length, DisplayLength);

            for (int i = 0; i < textUnits.Length; i++) {
                if (textUnits[i].UnitType == TextUnitType.Symbol) {
                    // isSymbol flips on each tag, so after an odd number of tags the unit
                    // following the cut is appended as the closing tag.
                    isSymbol = !isSymbol;
                    newString += textUnits[i].Text;
                } else {
                    if (length < textUnits[i].Text.Length) {
                        newString += textUnits[i].Text.Substring(0, length);
                        if (isSymbol) {
                            newString += textUnits[i + 1].Text;
                        }
                        break;
                    } else {
                        newString += textUnits[i].Text;
                        // length becomes the number of characters still to reveal after this whole
                        // unit.
                        length -= textUnits[i].Text.Length;
                    }
                }
            }
            Text.text = newString;
        }


        public override void RefreshUI() {
            TextString = metadata.GetText();
            if (TextString == null) {
                return;
            }

            SplitStrings = TextString.Split(new string[] { " " }, System.StringSplitOptions.None);

            Text.text = TextString;

            textUnits = SplitStringUtnis(TextString);
        }

        /// <summary>
        /// Rebuilds the units and resets DisplayLength, which becomes the sum of the plain units'
        /// lengths.
        /// </summary>
        TextUnit[] SplitStringUtnis(string textString) {
            DisplayLength = 0;
            TextUnit[] newTextUnits;
            // Splitting on angle brackets yields text and tag bodies; a segment is a tag when it
            // sits between "<" and ">" in the original string.
            string[] splitString = textString.Split(new string[] { "<", ">" }, StringSplitOptions.RemoveEmptyEntries);

            newTextUnits = new TextUnit[splitString.Length];
            int position = 0;
            for (int i = 0; i < splitString.Length; i++) {
                newTextUnits[i] = new TextUnit();
                // The ordinal search starts after the previous match, so repeated segments map to
                // their successive occurrences in the string.
                position = textString.IndexOf(splitString[i], position, StringComparison.Ordinal);
                // For "<b>Hi", the segment "b" at index 1 has '<' before it and '>' after it, so
                // it is a tag; "Hi" has '>' before it, so it is plain text.
                bool isTag = position > 0 && textString[position - 1] == '<'
                    && position + splitString[i].Length < textString.Length
                    && textString[position + splitString[i].Length] == '>';
                position += splitString[i].Length;
                if (!isTag) {
                    DisplayLength += splitString[i].Length;
                    newTextUnits[i].Text = splitString[i];
                    newTextUnits[i].UnitType = TextUnitType.Normal;
                } else {
                    newTextUnits[i].UnitType = TextUnitType.Symbol;
                    newTextUnits[i].Text = "<" + splitString[i] + ">";
                }
            }

            return newTextUnits;
        }
    }
}
