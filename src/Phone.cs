/*
 * A plain data class holding a title, a company and an integer price.
 */
namespace CrusaderBlade
{
    public class Phone
    {
        public string Title { get; set; }
        public string Company { get; set; }
        public int Price { get; set; }
    }
}
