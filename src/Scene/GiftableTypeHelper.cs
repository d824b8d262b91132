/*
 * Parses a giftable type string such as "Item::GachaTicket" into a GiftableType and a subtype enum
 * chosen by that type. Names that are not defined fall back to the enum's default value instead of
 * throwing.
 */
using System;
using System.Text.RegularExpressions;
using Minerel.Model;

namespace Minerel.Scene
{
    public class GiftableTypeHelper
    {
        public static void Parse(string typeString, out GiftableType type, out object specific)
        {
            // Splitting on "::" gives one part for a bare type like "Character" and two for
            // "Item::GachaTicket"; any other count leaves the subtype string empty.
            var tapString = Regex.Split(typeString, "::");

            var typeRawString = tapString[0];

            string specificRawString = string.Empty;
            if (tapString.Length == 2)
            {
                specificRawString = tapString[1];
            }

            // Enum.IsDefined checks the exact, case-sensitive name first, so the following
            // Enum.Parse cannot fail.
            type = Enum.IsDefined(typeof(GiftableType), typeRawString) ? (GiftableType)Enum.Parse(typeof(GiftableType), typeRawString) : default(GiftableType);

            // Types without a subtype enum get a boxed int 0.
            specific = 0;
            switch (type)
            {
                case GiftableType.Character:
                    specific = Enum.IsDefined(typeof(GiftableCharacter), specificRawString) ? (GiftableCharacter)Enum.Parse(typeof(GiftableCharacter), specificRawString) : default(GiftableCharacter);
                    break;
                case GiftableType.Item:
                    specific = Enum.IsDefined(typeof(GiftableItem), specificRawString) ? (GiftableItem)Enum.Parse(typeof(GiftableItem), specificRawString) : default(GiftableItem);
                    break;
                case GiftableType.PointResource:
                    specific = Enum.IsDefined(typeof(GiftablePointResource), specificRawString) ? (GiftablePointResource)Enum.Parse(typeof(GiftablePointResource), specificRawString) : default(GiftablePointResource);
                    break;
                default:
                    break;
            }
        }
    }
}
