/*
 * Supplies AI display names by picking a random entry from a fixed list and upper-casing its first
 * letter when that letter is an ASCII lower-case letter.
 */
using System.Text;
using UnityEngine;

public class TextHolder
{
    /// <summary>
    /// Some entries appear twice, so those names are drawn twice as often; a trailing space in an
    /// entry is kept in the shown name.
    /// </summary>
    public static string[] nameLines =
        {
        
     "товарищи",
     "バイテル",
     "Bob",
     "Troy",
     "jake",
     "Noah",
     "jason",
     "Zack",
     "Billy",
     "Trini",
     "Tommy",
     "rocky",
     "Adam",
     "Kat",
     "David",
     "Tritor",
     "Barbara",
     "Melora",
     "Oliver",
     "louie",
     "Lex",
     "justin",
     "ashley",
     "cassie",
     "andros",
     "zhane",
     "carlos",
     "Danny",
     "leo",
     "archie",
     "Kai",
     "reggie",
     "Damon",
     "cerina",
     "maya",
     "valerie",
     "kendrix",
     "karone",
     "russell",
     "mike",
     "Wendee",
     "Julie",
     "Jack",
     "Black",
     "Green",
     "Jack",
     "Betty",
     "Kerrigan",
     "Paul",
     "Kim",
     "Cable",
     "Buu",
     "Richard",
     "Sean",
     "carter",
     "Michael",
     "Chad",
     "Keith",
     "Joe",
     "sasha",
     "Dana",
     "kelsey",
     "alison",
     "Ryan",
     "jennifer",
     "Jen",
     "Erin",
     "Kelvin",
     "Daniel",
     "Edward",
     "neil",
     "Brian",
     "nicky",
     "Kate",
     "Scott",
     "Steve",
     "Eddie",
     "Clint",
     "Natasha",
     "Cole",
     "austin",
     "sally",
     "Dustin",
     "Cam",
     "Glenn",
     "Blake",
     "Hunter",
     "James",
     "Ethan",
     "Emma",
     "Kira",
     "Trent",
     "Brandon",
     "Chris",
     "Matt",
     "Alycia",
     "Barnie ",
     "Jimmy",
     "Gina",
     "Greg",
     "sally"
        };

    public static string GetRandomName()
    {
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to
        // nameLines.Length − 1 can be picked.
        var str = nameLines[Random.Range(0, nameLines.Length)];
        return NormallizeString(str);
    }

    private static string NormallizeString(string s)
    {
        var sb = new StringBuilder(s);
        // Only ASCII 'a' to 'z' are changed; any other first character, including non-Latin
        // letters, is returned as it is.
        if (sb[0] >= 'a' && sb[0] <= 'z')
        {
            // ASCII lower-case letters sit 32 above their capitals, so 'b' (98) becomes 'B' (66).
            sb[0] = (char)(sb[0] - 32);
        }
        return sb.ToString();
    }
}
