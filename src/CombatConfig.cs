using System.Collections.Generic;
using System.Globalization;
using Lockstep;

/// <summary>
/// Reads the tab-separated tables under data/config: one row a line, blank lines and lines starting
/// with '#' skipped.
/// </summary>
public static class ConfigTable
{
    public static Dictionary<uint, T> read<T>(string fileName, System.Func<string[], T> parse, System.Func<T, uint> key)
    {
        Dictionary<uint, T> rows = new Dictionary<uint, T>();
        foreach (string line in ResourceMgr.getTextFromFile("config/" + fileName).Split('\n'))
        {
            string row = line.TrimEnd('\r');
            if (row.Length == 0 || row[0] == '#')
                continue;
            T data = parse(row.Split('\t'));
            rows[key(data)] = data;
        }
        return rows;
    }

    /// <summary>
    /// Units per second in the table, fixed point per millisecond in the game.
    /// </summary>
    public static long perMs(string unitsPerSecond)
    {
        return FixedMath.Create(float.Parse(unitsPerSecond, CultureInfo.InvariantCulture)) / 1000;
    }
}

/// <summary>
/// hero.txt: id, name, model prefab, hp, move speed, collider radius, attack damage, projectile
/// speed, skill id, rune id.
/// </summary>
public class HeroConfigData
{
    public uint id;
    public string name;
    public string model;
    public int hp;
    public long moveSpeed;
    public long radius;
    public int attackDamage;
    public long projSpeed;
    public uint skillId;
    public uint runeId;

    private static Dictionary<uint, HeroConfigData> _rows;

    public static HeroConfigData get(uint id)
    {
        if (null == _rows)
        {
            _rows = ConfigTable.read("hero.txt", (string[] r) => new HeroConfigData
            {
                id = uint.Parse(r[0]), name = r[1], model = r[2], hp = int.Parse(r[3]), moveSpeed = ConfigTable.perMs(r[4]),
                radius = FixedMath.Create(float.Parse(r[5], CultureInfo.InvariantCulture)), attackDamage = int.Parse(r[6]), projSpeed = ConfigTable.perMs(r[7]),
                skillId = uint.Parse(r[8]), runeId = uint.Parse(r[9]),
            }, (HeroConfigData d) => d.id);
        }
        return _rows[id];
    }
}

/// <summary>
/// skill.txt: id, name, kind (0 a projectile at the target point, 1 a strike on the column of the
/// point, 2 on the caster only), range, damage, cooldown frames, buff ids separated by ','.
/// </summary>
public class SkillConfigData
{
    public uint id;
    public string name;
    public int kind;
    public long range;
    public int damage;
    public int cdFrames;
    public List<BuffConfigData> buffs = new List<BuffConfigData>();

    private static Dictionary<uint, SkillConfigData> _rows;

    public static SkillConfigData get(uint id)
    {
        if (null == _rows)
        {
            _rows = ConfigTable.read("skill.txt", (string[] r) =>
            {
                SkillConfigData d = new SkillConfigData
                {
                    id = uint.Parse(r[0]), name = r[1], kind = int.Parse(r[2]), range = FixedMath.Create(float.Parse(r[3], CultureInfo.InvariantCulture)),
                    damage = int.Parse(r[4]), cdFrames = int.Parse(r[5]),
                };
                foreach (string buffId in r[6].Split(',', System.StringSplitOptions.RemoveEmptyEntries))
                    d.buffs.Add(BuffConfigData.get(uint.Parse(buffId)));
                return d;
            }, (SkillConfigData d) => d.id);
        }
        return _rows[id];
    }

    /// <summary>
    /// A skill whose first buff cloaks its caster.
    /// </summary>
    public bool isCloakingSkill()
    {
        return buffs.Count > 0 && buffs[0].type == BuffConfigData.Cloaking;
    }
}

/// <summary>
/// rune.txt: id, name, cooldown frames, buff id given to the caster (0 none), 1 when it cleans the
/// caster's debuffs.
/// </summary>
public class RuneConfigData
{
    public uint id;
    public string name;
    public int cdFrames;
    public uint buffId;
    public bool cleanDebuff;

    private static Dictionary<uint, RuneConfigData> _rows;

    public static RuneConfigData get(uint id)
    {
        if (null == _rows)
        {
            _rows = ConfigTable.read("rune.txt", (string[] r) => new RuneConfigData
            {
                id = uint.Parse(r[0]), name = r[1], cdFrames = int.Parse(r[2]), buffId = uint.Parse(r[3]), cleanDebuff = r[4] == "1",
            }, (RuneConfigData d) => d.id);
        }
        return _rows[id];
    }
}

/// <summary>
/// buff.txt: id, name, type, frames it lasts.
/// </summary>
public class BuffConfigData
{
    public const int Cloaking = 1;
    public const int Dizzy = 2;
    public const int Speed = 3;

    public uint id;
    public string name;
    public int type;
    public int frames;

    private static Dictionary<uint, BuffConfigData> _rows;

    public static BuffConfigData get(uint id)
    {
        if (null == _rows)
        {
            _rows = ConfigTable.read("buff.txt", (string[] r) => new BuffConfigData
            {
                id = uint.Parse(r[0]), name = r[1], type = int.Parse(r[2]), frames = int.Parse(r[3]),
            }, (BuffConfigData d) => d.id);
        }
        return _rows[id];
    }

    /// <summary>
    /// Only a dizzy is a debuff, the kind a rune can clean.
    /// </summary>
    public bool isDebuff()
    {
        return type == Dizzy;
    }
}

/// <summary>
/// robot.txt: hero id, the behaviour tree the robot plays that hero with.
/// </summary>
public static class RobotConfig
{
    private static Dictionary<uint, string[]> _rows;

    public static string getBTName(uint heroId)
    {
        if (null == _rows)
        {
            _rows = ConfigTable.read("robot.txt", (string[] r) => r, (string[] r) => uint.Parse(r[0]));
        }
        return _rows[heroId][1];
    }
}
