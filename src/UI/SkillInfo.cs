/*
 * Shows one skill. Init writes the source labels, icon, name and descriptions into whichever UI
 * fields are assigned, OnClick opens a detail popup, and pointer down and up toggle a tooltip.
 * Awake-skill alternatives gathered by AddAwakeMeta are passed to that popup along with their
 * index. Missing UI references and null metadata are tolerated and shown as empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class SkillInfo : UI
    {
        [SerializeField]
        Text sourceTextSimple;

        [SerializeField]
        Text skillSourceText;

        [SerializeField]
        Image skillIcon;

        [SerializeField]
        Text skillName;

        [SerializeField]
        Text explainSimple;

        [SerializeField]
        Text explainDetail;

        [SerializeField]
        GameObject lockedImage;

        [SerializeField]
        GameObject tooltipBord;

        public Metadata.Skill Metadata;

        Enums.Skill.SkillSourceType skillSource;

        System.Collections.Generic.List<Metadata.Skill> awakeMetadataList;

        bool isLocked;

        /// <summary>
        /// Null entries are dropped, and the list is created on first use.
        /// </summary>
        public void AddAwakeMeta(Metadata.Skill metadata)
        {
            if (metadata == null) return;
            if (awakeMetadataList == null) awakeMetadataList = new System.Collections.Generic.List<Metadata.Skill>();
            awakeMetadataList.Add(metadata);
        }

        /// <summary>
        /// skillSource has to be stored before the switch, because SetSkillSource picks the label
        /// color from the field, not from the parameter.
        /// </summary>
        public void Init(Metadata.Skill metadata, Enums.Skill.SkillSourceType skillSource = Enums.Skill.SkillSourceType.Unknown, bool isLocked = false)
        {
            Metadata = metadata;
            this.skillSource = skillSource;
            this.isLocked = isLocked;

            // Each source writes two labels from system texts, a short one and a longer one.
            // Source types not listed here leave both labels unchanged.
            switch (skillSource)
            {
                case Enums.Skill.SkillSourceType.Character:
                    SetSkillSource(sourceTextSimple, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 16)).GetText());
                    SetSkillSource(skillSourceText, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 29)).GetText());
                    break;
                case Enums.Skill.SkillSourceType.Awake:
                    SetSkillSource(sourceTextSimple, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 28)).GetText());
                    SetSkillSource(skillSourceText, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 30)).GetText());
                    break;
                case Enums.Skill.SkillSourceType.Weapon:
                    SetSkillSource(sourceTextSimple, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 36)).GetText());
                    SetSkillSource(skillSourceText, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 31)).GetText());
                    break;
                case Enums.Skill.SkillSourceType.Life:
                    SetSkillSource(sourceTextSimple, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 299)).GetText());
                    SetSkillSource(skillSourceText, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 32)).GetText());
                    break;
                case Enums.Skill.SkillSourceType.SkillBook:
                    {
                        // Only this branch checks for a missing text entry; if the entry is
                        // missing, the label is left empty.
                        var sourceText = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 703));
                        SetSkillSource(sourceTextSimple, sourceText == null ? string.Empty : sourceText.GetText());
                        sourceText = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 716));
                        SetSkillSource(skillSourceText, sourceText == null ? string.Empty : sourceText.GetText());
                    }
                    break;
                case Enums.Skill.SkillSourceType.Unknown:
                    SetSkillSource(sourceTextSimple, string.Empty);
                    SetSkillSource(skillSourceText, string.Empty);
                    break;
            }

            if (lockedImage != null)
            {
                lockedImage.SetActive(isLocked);
            }

            // With null metadata the icon falls back to the shared invisible image and every text
            // to empty, so the slot renders blank instead of throwing.
            var icon = metadata == null ? ResourceManagerNew.Instance.UnvisibleEmptyImage : metadata.IconImgSprite;
            var name = metadata == null || metadata.Name == null ? string.Empty : metadata.Name.GetText();
            var explain = metadata == null || metadata.Explain == null ? string.Empty : metadata.Explain.GetText();
            var detail = metadata == null || metadata.DetailExplain == null ? string.Empty : metadata.DetailExplain.GetText();

            if (skillIcon != null) skillIcon.sprite = icon;
            if (skillName != null) skillName.text = name;
            if (explainSimple != null) explainSimple.text = explain;
            if (explainDetail != null) explainDetail.text = detail;

            // Awake entries added before this call are dropped here, so AddAwakeMeta has to be
            // called after Init for OnClick to pass those entries to the popup.
            if (awakeMetadataList != null) awakeMetadataList.Clear();
        }

        private void SetSkillSource(Text textUI, string text)
        {
            if (textUI == null) return;

            // Life-sourced skills get a yellow-green label (0.7, 1, 0); every other source gets
            // gold (1, 0.85, 0).
            if (skillSource == Enums.Skill.SkillSourceType.Life)
            {
                textUI.color = new Color(0.7f, 1f, 0f);
            }
            else
            {
                textUI.color = new Color(1f, 0.85f, 0f);
            }

            textUI.text = text;
        }

        public void OnClick()
        {
            // A slot without metadata opens the popup only when its source is Awake; any other
            // source with null metadata does nothing.
            if (Metadata == null && skillSource != Enums.Skill.SkillSourceType.Awake)
            {
                return;
            }

            var popup = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.SkillInfo) as global::UI.Popup.SkillInfoPopupStyle;
            popup.Init(Metadata, skillSource, isLocked);
            if (awakeMetadataList == null)
            {
                return;
            }

            for (var k = 0; k < awakeMetadataList.Count; ++k)
            {
                // Each awake entry is passed with its list position and a flag that is true when
                // the entry equals Metadata under ==, which marks the current one.
                popup.AddAwakeSkill(awakeMetadataList[k], k, awakeMetadataList[k] == Metadata);
            }
        }

        /// <summary>
        /// The tooltip is visible only while the pointer is held: OnPointDown shows it and
        /// OnPointUp hides it.
        /// </summary>
        public void OnPointDown()
        {
            if (tooltipBord == null)
                return;

            tooltipBord.SetActive(true);
        }

        public void OnPointUp()
        {
            if (tooltipBord == null)
                return;

            tooltipBord.SetActive(false);
        }
    }
}
