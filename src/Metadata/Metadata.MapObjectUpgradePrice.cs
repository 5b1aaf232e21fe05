/*
 * Holds one price row whose ninety-nine level columns, Lv2 through Lv100, are read into the
 * lvPrice array.
 */
namespace Metadata
{
    public class MapObjectUpgradePrice : Metadata
    {
        [Key]
        public readonly int Id;
        /// <summary>
        /// The column names start at Lv2, so level n is name number n - 1 in this list; for
        /// example, level 10 is the ninth name. No Lv1 column is listed.
        /// </summary>
        [List("Lv2","Lv3","Lv4","Lv5","Lv6","Lv7","Lv8","Lv9","Lv10","Lv11","Lv12","Lv13","Lv14","Lv15","Lv16","Lv17","Lv18","Lv19","Lv20","Lv21","Lv22","Lv23","Lv24","Lv25","Lv26","Lv27","Lv28","Lv29","Lv30","Lv31","Lv32","Lv33","Lv34","Lv35","Lv36","Lv37","Lv38","Lv39","Lv40","Lv41","Lv42","Lv43","Lv44","Lv45","Lv46","Lv47","Lv48","Lv49","Lv50","Lv51","Lv52","Lv53","Lv54","Lv55","Lv56","Lv57","Lv58","Lv59","Lv60","Lv61","Lv62","Lv63","Lv64","Lv65","Lv66","Lv67","Lv68","Lv69","Lv70","Lv71","Lv72","Lv73","Lv74","Lv75","Lv76","Lv77","Lv78","Lv79","Lv80","Lv81","Lv82","Lv83","Lv84","Lv85","Lv86","Lv87","Lv88","Lv89","Lv90","Lv91","Lv92","Lv93","Lv94","Lv95","Lv96","Lv97","Lv98","Lv99","Lv100")]
        public readonly int[] lvPrice;

        public MapObjectUpgradePrice()
        {
        }
    }
}
