/*
 * Plain holder for two strings, Helmet and Body.
 */
namespace LorleMex
{
    public class Character
    {
        public string Helmet;
        public string Body;
    }
}
