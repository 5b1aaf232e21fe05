/*
 * Logbook rows keyed by Id; after loading, each one gathers its chapter rows into Chapters.
 */
namespace Metadata
{
    using System.Collections.Generic;
    using System.Xml;

    public class Logbook : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly string Book;
        public readonly int OpenLv;
        public readonly int Gold;
        public readonly int Cash;
        public readonly int BookName;
        public readonly int BodyText;
        public readonly int NormalReward;
        public readonly int HardReward1;
        public readonly int HardReward2;
        public readonly int HardReward3;
        [Text.TextTableAtt(Enums.TextCategory.LogbookName, "Id")]
        public readonly Text Name;
        [Text.TextTableAtt(Enums.TextCategory.LogbookBody, "Id")]
        public readonly Text Explain;
        /// <summary>
        /// Filled only by PostLoad; empty until then.
        /// </summary>
        public List<LogbookChapter> Chapters = new List<LogbookChapter>();

        /// <summary>
        /// Scans every LogbookChapter row and keeps, in table order, those whose Id equals this
        /// book's Id. It finds nothing if that table is not loaded yet, and running it again
        /// appends duplicates.
        /// </summary>
        public override void PostLoad(XmlAttributeCollection attributes)
        {
            foreach (LogbookChapter logbookChapter in TableDataManager.GetMetadatas<LogbookChapter>())
            {
                if (logbookChapter.Id != this.Id) { continue; }
                Chapters.Add(logbookChapter);
            }
        }

        public Logbook()
        {
        }
    }
}
