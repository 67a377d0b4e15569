using System;

public static class PublicMethod
{
    /// <summary> 引数を順につないだ文字列. </summary>
    public static string StringBuild(params object[] values)
    {
        return string.Concat(values);
    }

    /// <summary> URL 用にエスケープ (空白は %20). </summary>
    public static string MyEscapeURL(string value)
    {
        return Uri.EscapeDataString(value);
    }
}
