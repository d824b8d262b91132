/*
 * Array container type for the Character master rows, named as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterContainer : ArrayContainer<Character> { }
}
