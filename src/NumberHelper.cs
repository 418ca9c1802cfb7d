/*
 * Extracts an integer from text that may use digits from many scripts, by mapping each script's
 * digits onto ASCII before parsing.
 */
using UnityEngine;

public static class NumberHelper
{
    /// <summary>
    /// Holds the zero digit of each script. GetNumbers assumes the digits one to nine follow each
    /// zero contiguously.
    /// </summary>
    public static char[] zeros = new char[] {
        '\u0030',     //латиница
		'\u0660',     //арабский
		'\u06F0',     //персидский
		'\u07C0',     //нко
		'\u0966',     //деванагари (хинди)
		'\u09E6',     //бенгальский
		'\u0A66',     //гурмукхи
		'\u0AE6',     //гуджарати
		'\u0B66',     //ория
		'\u0BE6',     //тамильский
		'\u0C66',     //телугу
		'\u0CE6',     //каннада
		'\u0D66',     //малаялам
		'\u0DE6',     //сингальский
		'\u0E50',     //тайский
		'\u0ED0',     //лаосский
		'\u0F20',     //тибетский
		'\u1040',     //бирманский
		'\u1090',     //бирманский (шан)
		'\u17E0',     //кхмерский
		'\u1810',     //монгольский
		'\u1946',     //лимбу
		'\u19D0',     //Тайский
		'\u1A80',     //Тайский
		'\u1A90',     //Тайский
		'\u1B50',     //бали
		'\u1BB0',     //Сунданский
		'\u1C40',     //Лепча
		'\u1C50',     //Ол-чики
		'\uA620',     //Вай
		'\uA8D0',     //Сауратра
		'\uA900',     //Кайя-ли
		'\uA9D0',     //Ява
		'\uA9F0',     //бирманский (тай-лаинг)
		'\uAA50',     //Чам
		'\uABF0',     //Мэетэйн
		'\uFF10'   };  //широкая латиница
    public static int GetNumbers(string str)
    {
        string digits = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            foreach (char c in zeros)
            {
                // The first block whose zero-to-nine range contains the character wins, and
                // characters in no block are dropped. So "a1-2" yields "12", and the minus sign is
                // lost.
                if (str[i] >= c && str[i] <= c + 9)
                {
                    digits += (char)((str[i] + 48) - c);
                    break;
                }
            }
        }
        int valueInt = 0;
        // TryParse leaves 0 when no digits were found or when the digit string exceeds int range.
        int.TryParse(digits, out valueInt);
        return valueInt;
    }
}
