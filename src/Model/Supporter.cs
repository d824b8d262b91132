/*
 * Pairs a supporter id and full name with the captain character.
 */
namespace Minerel.Model
{
    public class Supporter
    {
        public int id;
        public string fullName;
        public Character captainCharacter;
    }
}
