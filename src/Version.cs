/*
 * Holds a four-part dotted version and keeps its string form and packed integer in step. Each part
 * setter and setVersion rebuild the string through update, and the string setter parses into the
 * parts. ToNumber packs the parts with two decimal digits for each lower part, so versions compare
 * as integers.
 */
using UnityEngine;

public class Version
{
    /// <summary>
    /// Leading part, multiplied by 1000000 when packed.
    /// </summary>
    private int _maxVersion;

    /// <summary>
    /// 大版本(强制更新)
    /// </summary>
    private int _mainVersion;
    /// <summary>
    /// 小版本(不用强制更新)
    /// </summary>
    private int _subVersion;
    /// <summary>
    /// 补丁
    /// </summary>
    private int _miniVersion;

    private string _curVersion;

    public static char[] version_split = new char[1] { '.' };

    public Version() { }
    public Version(string ver)
    {
        curVersion = ver;
    }

    public Version(int ver)
    {
        // Unpacks two digits per lower part: 1020304 gives 1.2.3.4.
        _maxVersion = ver / 1000000;
        _mainVersion = (ver % 1000000) / 10000;
        _subVersion = (ver % 10000) / 100;
        _miniVersion = ver % 100;
        update();
    }

    public int maxVersion
    {
        get { return _maxVersion; }
        set
        {
            if (_maxVersion == value)
                return;

            _maxVersion = value;
            update();
        }
    }

    public int mainVersion
    {
        get { return _mainVersion; }
        set
        {
            if (_mainVersion == value)
                return;

            _mainVersion = value;
            update();
        }
    }

    public int subVersion
    {
        get { return _subVersion; }
        set
        {
            if (_subVersion == value)
                return;

            _subVersion = value;
            update();
        }
    }

    public int miniVersion
    {
        get { return _miniVersion; }
        set
        {
            if (_miniVersion == value)
                return;

            _miniVersion = value;
            update();
        }
    }

    public string curVersion
    {
        get { return _curVersion; }
        set
        {
            if (_curVersion == value)
                return;

            // Empty segments are dropped, so "1..2.3.4" still yields four parts; any parts beyond
            // four are ignored.
            var strArr = value.Split(version_split, System.StringSplitOptions.RemoveEmptyEntries);
            // Fewer than four parts logs an error and leaves the version unchanged.
            if (strArr.Length < 4)
            {
                SampleDebuger.LogError("Version.curVersion: set curVersion format error.");
                return;
            }

            // int.Parse throws on a non-numeric part, possibly after earlier parts were already
            // assigned.
            maxVersion = int.Parse(strArr[0]);
            mainVersion = int.Parse(strArr[1]);
            subVersion = int.Parse(strArr[2]);
            miniVersion = int.Parse(strArr[3]);

            _curVersion = value;
        }
    }

    public void setVersion(int max, int main, int sub, int mini)
    {
        _maxVersion = max;
        _mainVersion = main;
        _subVersion = sub;
        _miniVersion = mini;
        update();
    }


    void update()
    {
        _curVersion = new System.Text.StringBuilder().AppendFormat("{0}.{1}.{2}.{3}", _maxVersion, _mainVersion, _subVersion, _miniVersion).ToString();
    }

    public override string ToString()
    {
        return _curVersion;
    }

    /// <summary>
    /// Packing is reversible only while main, sub and mini stay below 100.
    /// </summary>
    public int ToNumber()
    {
        return _maxVersion * 1000000 + _mainVersion * 10000 + _subVersion * 100 + _miniVersion;
    }

    public int highNum()
    {
        return _maxVersion * 1000000 + _mainVersion * 10000;
    }

    public int lowNum()
    {
        return _subVersion * 100 + _miniVersion;
    }

    public bool isLower(Version other)
    {
        return ToNumber() < other.ToNumber();
    }

    /// <summary>
    /// True when lhs is strictly lower than rhs.
    /// </summary>
    public static bool compare(string lhs, string rhs)
    {
        return new Version(lhs).isLower(new Version(rhs));
    }
}
