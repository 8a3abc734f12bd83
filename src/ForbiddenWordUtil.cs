/*
 * Masks or detects blocked words in text, using a word tree loaded once from a binary file. Init
 * reads a table of first characters, each paired with an offset into a serialized tree whose nodes
 * are stored as a character, a child count, then the children depth-first. The public methods try
 * every start position, and FindSensitiveWord moves the shared btTree cursor to the matching
 * offset before FindToTreeEnd walks down. The cursor position and maxDepthOfFind are shared state
 * reset on each search. Until Init runs, ReplaceKeyWords returns its input and
 * ContainsSensitiveWord returns false.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;

static class ForbiddenWordUtil
{
    private static int firstCharCount = 0;
    /// <summary>
    /// Parallel to arrCharBtPos: entry i pairs a first character with the btTree offset of its
    /// node.
    /// </summary>
    private static char[] arrChar;
    private static int[] arrCharBtPos;
    private static ByteArray btTree;
    private static bool hasInit = false;
    /// <summary>
    /// Deepest tree level whose character matched in the current search, reset before each start
    /// position.
    /// </summary>
    private static int maxDepthOfFind = 0;
    /// <summary>
    /// Equals -32, so subtracting it adds 32, e.g. 'B' (66) becomes 'b' (98).
    /// </summary>
    private static int chA = ('A' - 'a');//A-Za-z相差多少
    public static void Init(string path)
    {
        // Later calls return at once, so the file is read only once.
        if (hasInit)
        {
            return;
        }
        hasInit = true;
        ByteArray ba = new ByteArray(path);

        ByteArray baFirstChar = ba.ReadByteArray();
        btTree = ba.ReadByteArray();
        

        // The table holds a count, then for each entry the character code and its node offset.
        firstCharCount = baFirstChar.Read_int();
        arrChar = new char[firstCharCount];
        arrCharBtPos = new int[firstCharCount];
        for (int i = 0; i < firstCharCount; ++i)
        {
            arrChar[i] = (char)baFirstChar.Read_int();
            arrCharBtPos[i] = baFirstChar.Read_int();
        }
    }
    /// <summary>
    /// 将违规字符串替换
    /// </summary>
    /// <param name="str"></param>
    public static string ReplaceKeyWords(string str)
    {
        if (!hasInit)
            return str;
        //去掉4字节以上的字符
        str = RemoveGreaterThan3BitCharacter(str);

        //这里除了会 去掉 4字节以上的符号 连 聊来的 符号一起去掉
        str = Regex.Replace(str, @"\p{Cs}", "");

        if (arrChar == null || btTree == null)
            return str;

        // Example with the tree a→b, where b has no children: "xAbc" has no match at 0 and a
        // length-2 match at 1. It becomes "x**c" and the scan resumes at 3.
        char[] strToChars = str.ToCharArray();
        for (int i = 0; i < str.Length;)
        {
            int iFind = FindSensitiveWord(strToChars, i);
            if (iFind > 0)
            {
                for (int j = 0; j < iFind; ++j)
                    strToChars[i + j] = '*';
                // Jumping past the masked run means no new match starts inside it.
                i += iFind;
            }
            else
            {
                ++i;
            }
        }
        return new string(strToChars);
    }
    /// <summary>
    /// 开始检索，失败返回0
    /// </summary>
    /// <param name="strToChars"></param>
    /// <param name="startIndex"></param>
    /// <returns></returns>
    private static int FindSensitiveWord(char[] strToChars, int startIndex)
    {
        int iFind = 0;
        char c = strToChars[startIndex];
        //大写改成小写
        if (c >= 'A' && c <= 'Z')
        {
            c = (char)(c - chA);
        }
        for (int i = 0; i < firstCharCount; ++i)
        { 
            if (c == arrChar[i])
            {
                maxDepthOfFind = 0;
                // Seeking here makes each search independent of where the last walk left the
                // cursor.
                btTree.position = arrCharBtPos[i];
                iFind = FindToTreeEnd(strToChars, startIndex, 0);
                break;
            }
        }
        return iFind;
    }
    /// <summary>
    /// 递归查找
    /// </summary>
    /// <param name="strToChars"></param>
    /// <param name="startIndex"></param>
    /// <param name="currAddIndex"></param>
    /// <returns></returns>
    private static int FindToTreeEnd(char[] strToChars, int startIndex, int currAddIndex)
    {
        // Every node starts with its character, so it is read even when the walk then skips the
        // subtree.
        int c = btTree.Read_int();
        //strToChars再往下比较
        if (strToChars.Length <= startIndex + currAddIndex)
        {
            // The subtree is still read through so the cursor lands on the next sibling.
            ReadAllChild();
            return 0;
        }

        char c2 = strToChars[startIndex + currAddIndex];
        //把大写改成小写
        if (c2 >= 'A' && c2 <= 'Z')
        {
            c2 = (char)(c2 - chA);
        }

        if (c != c2)
        {
            ReadAllChild();
            return 0;
        }
        if (maxDepthOfFind < currAddIndex)
        { 
            maxDepthOfFind = currAddIndex;
        }
        int iCount = btTree.Read_int();
        // Only a childless node ends a word; the match length is its depth plus one.
        if (iCount == 0)
        {
            return currAddIndex + 1;
        }
        for (int i = 0; i < iCount; ++i)
        {
            // Once a deeper level has matched a character and then failed, the remaining siblings
            // here are not tried and 0 is returned.
            if (currAddIndex < maxDepthOfFind)
            { 
                break;
            }
            int findCount = FindToTreeEnd(strToChars, startIndex, currAddIndex+1);
            if (findCount > 0)
            {
                return findCount;
            }
        }
        return 0;
    }
    /// <summary>
    /// Skips a subtree whose character has already been read: its child count, then each child's
    /// character and subtree.
    /// </summary>
    private static void ReadAllChild()
    {
        int iCount = btTree.Read_int();
        for (int i = 0; i < iCount; ++i)
        {
            btTree.Read_int();
            ReadAllChild();
        }
    }
    /// <summary>
    /// 是否包含关键字
    /// </summary>
    /// <param name="str"></param>
    public static bool ContainsSensitiveWord(string str)
    {
        if (!hasInit)
            return false;
        if (arrChar == null || btTree == null)
            return false;

        char[] strToChars = str.ToCharArray();
        // Removing a four-byte UTF-8 character shortens the string, so any such character counts
        // as a hit.
        if (RemoveGreaterThan3BitCharacter(str).ToCharArray().Length != strToChars.Length)
            return true;
        for (int i = 0; i < str.Length; ++i)
        {
            if (FindSensitiveWord(strToChars, i) > 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 去除4位以上的字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    static string RemoveGreaterThan3BitCharacter(string str)
    {
        int byteLength4 = 0xF0; //11110000
        int byteLength5 = 0xF8; //11111000
        int byteLength6 = 0xFC; //11111100
        int startOfValidCharBytes = 0;
        byte[] strBytes = Encoding.UTF8.GetBytes(str);
        int index = 0;
        while (index < strBytes.Length)
        {
            int b = strBytes[index];
            // Lead bytes 11110xxx, 111110xx and 1111110x skip a 4, 5 or 6 byte sequence. For 'a',
            // a four-byte character, then 'b' (bytes 61 F0 xx xx xx 62), F0 jumps to 62, giving
            // "ab".
            if ((b & byteLength6) == byteLength6)
            {
                index += 6;
                // A skip that reaches the end stops the loop without copying.
                if (index >= strBytes.Length)
                    break;
            }
            else if ((b & byteLength5) == byteLength5)
            {
                index += 5;
                if (index >= strBytes.Length)
                    break;
            }
            else if ((b & byteLength4) == byteLength4)
            {
                index += 4;
                if (index >= strBytes.Length)
                    break;
            }

            // Kept bytes are compacted in place, so only the first startOfValidCharBytes bytes are
            // decoded.
            strBytes[startOfValidCharBytes] = strBytes[index];
            index++;
            startOfValidCharBytes++;
        }
        if (startOfValidCharBytes == 0)
            return string.Empty;
        return Encoding.UTF8.GetString(strBytes, 0, startOfValidCharBytes);
    }
}
