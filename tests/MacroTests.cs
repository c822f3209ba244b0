using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Neurotec.Samples;
using Xunit;

public class MacroTests
{
    private static string Run(string code)
    {
        Macro macro = IdsForm.CreateMacro(Path.Combine("scans", "012_1.png"), code);
        macro.Functions.Add(new MacroFunction("Double", new Func<double, string>(v => "d" + v)));
        macro.Functions.Add(new MacroFunction("Float", new Func<float, string>(v => "f" + v)));
        macro.Functions.Add(new MacroFunction("Byte", new Func<byte, string>(v => "b" + v)));
        macro.Functions.Add(new MacroFunction("Char", new Func<char, string>(v => "c" + v)));
        macro.Functions.Add(new MacroFunction("Bool", new Func<bool, string>(v => "t" + v)));
        macro.Functions.Add(new MacroFunction("Text", new Func<string, string>(v => v ?? "null")));
        macro.Functions.Add(new MacroFunction("Fail", new Func<string, string>(v => { throw new InvalidOperationException(v); })));
        macro.Functions.Add(new MacroFunction("None", new Func<string>(() => "none")));
        return macro.Execute();
    }

    private static string Error(string code)
    {
        MacroException ex = Assert.Throws<MacroException>(() => Run(code));
        string text = "";
        for (Exception e = ex; e != null; e = e.InnerException) text += e.Message + "|";
        return text;
    }

    [Fact]
    public void VariablesAndEachArgumentKind()
    {
        Assert.Equal("012_1.png scans", Run("$(FileName)$(FileExtension) $(FileFolder)"));
        Assert.Equal("d1.5 f2.5 d3 f4 b255 cx tTrue tFalse a b null", Run(
            "$(Double(1.5)) $(Float(2.5f)) $(Double(3)) $(Float(4)) $(Byte(255)) $(Char('x')) $(Bool(true)) $(Bool(false)) $(Text(\"a b\")) $(Text(null))"));
        Assert.Equal("012", Run("$(Number(FileName, 1))"));
        Assert.Equal("1", Run("$(Right(FileName, 1))"));
        Assert.Equal("none", Run("$(None())"));
    }

    [Fact]
    public void NumberConstantsReadTheSameInEveryCulture()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
        try
        {
            Assert.Equal("d1,5 f2,5", Run("$(Double(1.5)) $(Float(2.5f))"));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void DollarAndSlashRules()
    {
        Assert.Equal("$5 a\\b a/b a\\b", Run("$$5 a/b a//b a\\/b"));
    }

    [Fact]
    public void ErrorsCarryTheirReason()
    {
        Assert.Contains("Macro function or variable named \"Foo\" not found", Error("$(Foo)"));
        Assert.Contains("Too many parameters (expected 2)", Error("$(Left(FileName, 1, 2))"));
        Assert.Contains("Too few parameters (expected 2)", Error("$(Left(FileName))"));
        Assert.Contains("Incompatible types for parameter 0", Error("$(Byte(256))"));
        Assert.Contains("Incompatible types for parameter 1", Error("$(Left(FileName, \"1\"))"));
        Assert.Contains("Unexpected character", Error("x$Left"));
        Assert.Contains("Arguments not found", Error("$ "));
        Assert.Contains("Missing ')'", Error("$(Left(FileName, 1)"));
        Assert.Contains("Error executing function \"Fail\"|boom|", Error("$(Fail(\"boom\"))"));
        Assert.Equal(2, Assert.Throws<MacroException>(() => Run("$(Foo)")).InnerException is MacroException inner ? inner.Index : -1);
    }
}

public class StringUtilsTests
{
    [Fact]
    public void LeftAndRightCountFromTheOtherEndWhenNegative()
    {
        Assert.Equal(new[] { "ab", "cdef", "abcdef", "" }, new[] { StringUtils.GetLeft("abcdef", 2), StringUtils.GetLeft("abcdef", -2), StringUtils.GetLeft("abcdef", 9), StringUtils.GetLeft("abcdef", -9) });
        Assert.Equal(new[] { "ef", "abcd", "abcdef", "" }, new[] { StringUtils.GetRight("abcdef", 2), StringUtils.GetRight("abcdef", -2), StringUtils.GetRight("abcdef", 9), StringUtils.GetRight("abcdef", -9) });
        Assert.Null(StringUtils.GetLeft(null, 1));
    }

    [Fact]
    public void CenterTakesAOneBasedIndexOrOneFromTheEnd()
    {
        Assert.Equal(new[] { "bc", "ef", "abcdef", "cdef", "adef" },
            new[] { StringUtils.GetCenter("abcdef", 2, 2), StringUtils.GetCenter("abcdef", -2, 5), StringUtils.GetCenter("abcdef", 0, 1), StringUtils.GetCenter("abcdef", 3, 9), StringUtils.GetCenter("abcdef", 2, -2) });
    }

    [Fact]
    public void NumbersAreCountedFromEitherEnd()
    {
        Assert.Equal(new[] { "12", "345", "6", "345", "" }, new[] { StringUtils.GetNumber("a12b345c6", 1), StringUtils.GetNumber("a12b345c6", 2), StringUtils.GetNumber("a12b345c6", -1), StringUtils.GetNumber("a12b345c6", -2), StringUtils.GetNumber("a12b345c6", 4) });
        Assert.Equal(new[] { "ab345c6", "a12b345c", "a12b345c6", "abc" }, new[] { StringUtils.RemoveNumber("a12b345c6", 1), StringUtils.RemoveNumber("a12b345c6", -1), StringUtils.RemoveNumber("a12b345c6", 0), StringUtils.RemoveNumber("abc", 1) });
    }
}
