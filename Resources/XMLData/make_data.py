#!/usr/bin/env python3
"""Writes data.bytes from data-source.txt (run: python3 make_data.py, in this folder).

data.bytes holds every table in DataReader.CoSetData's order: the row count, then every
field of every row, each as BinaryWriter.Write(string) writes it (the UTF-8 byte length as a
7-bit encoded number, then the bytes). Big tables get their rows from the formulas below.
"""
import os

HERE = os.path.dirname(os.path.abspath(__file__))


def grow(base, rate, n):
    """base * rate^n as a plain whole number (the form BigDecimal.Parse reads)."""
    return str(int(round(base * rate ** n)))


def enemy_rows():
    for lv in range(1, 201):
        n = lv - 1
        yield [1000 + lv, lv, grow(30, 1.15, n), grow(240, 1.15, n), grow(5, 1.1, n),
               grow(15, 1.1, n), grow(10, 1.08, n), grow(50, 1.08, n), grow(10, 1.14, n)]


def weapon_rows():
    for lv in range(1, 112):
        n = lv - 1
        row = [1999 + lv, lv, 5001 + n % 10, 'weapon_%02d' % (n % 10 + 1), 'Weapon01']
        for tier in range(5):
            # One sequence over the weapons and their levels (step s): the first weapon's +2.5
            # damage and +25 cost a level go on, and both grow x1.16 and x1.18 a weapon, so every
            # purchase, the next weapon's first level too, is stronger than the one before.
            s = 5 * n + tier
            row += [str(round(10 * 1.16 ** (s / 5) + 2.5 * s)), str(round(50 * 1.18 ** (s / 5) + 25 * s))]
        yield row + [n // 10]


def quest_rows():
    for lv in range(1, 11):
        n = lv - 1
        gold = int(grow(5, 6, n))
        yield [100 + lv, lv, 5100 + lv, 'quest_%02d' % lv, gold, max(1, gold // 4), lv + 1, 0, 0,
               grow(25, 8, n), 8, grow(500, 8, n), 5 * lv]


def reincarnation_rows():
    for st in range(1, 401):
        yield [st, st, st]


PET_VIEW = {1: 0, 2: 1, 3: 2, 4: 3, 5: 4, 6: 7, 7: 6, 8: 8, 9: 9, 10: 5}


def pet_rows():
    for t in range(1, 11):
        for lv in range(1, 6):
            # DataName is the unit view Prefab/Unit/Pet/Pet_N whose name PetSc.Start maps back to type t.
            yield [t * 100 + lv, t, lv, 5300 + t, 'pet_%02d' % t, 'Pet_%d' % PET_VIEW[t], 5310 + t, 5320 + t,
                   10 * lv, 30, 5 * lv, 10 * lv, 5 + lv, 10 * lv, 3, 5 * lv, '%g' % (lv / 10.0),
                   10 * t * lv, 1]


def special_tv_rows():
    for i in range(300):
        yield [10000 + i, i + 1, grow(1, 1.05, i), grow(40, 1.06, i), 1 + i // 10]


def level_rows():
    for lv in range(1, 101):
        yield [lv, lv, 100 + 20 * (lv - 1), grow(20, 1.12, lv - 1)]


def upgrade_rows():
    for cl in range(1, 4):
        for lv in range(1, 12):
            yield [cl * 100 + lv, 0, cl, lv, 2 * cl * lv, cl * lv, 3 * cl * lv, cl * lv, 2, 10 * cl * lv]


def cloak_upgrade_rows():
    for cat in range(1, 11):
        for lv in range(1, 16):
            yield [cat * 100 + lv, lv, cat, 2 * lv, 3, 10 * lv, 4, 5 * lv]


def tower_stage_rows():
    for st in range(1, 101):
        yield ['stage%d' % st, st, 'Stage %d' % st, 1 + st // 10, 1 + st // 5, 5 * st, 2 * st, 10 * st, 1,
               grow(1, 1.15, st - 1), grow(300, 1.2, st - 1)]


def tower_stat_rows():
    for i in range(1, 9):
        yield ['unit%d' % i, i, 5 + i, 20 + 5 * i]


GENERATORS = {
    'EnemyData': enemy_rows, 'WeaponData': weapon_rows, 'QwestData': quest_rows,
    'ReincarnationData': reincarnation_rows, 'PetData': pet_rows, 'SpecialTVData': special_tv_rows,
    'LevelData': level_rows, 'UpgradeData': upgrade_rows, 'CupgradeData': cloak_upgrade_rows,
    'TowerStageData': tower_stage_rows, 'TowerEnemyStatData': tower_stat_rows,
}


def read_source(path):
    """Returns [(name, header, rows)] in file order."""
    tables = []
    for line in open(path, encoding='utf-8'):
        line = line.rstrip('\r\n')
        if not line.strip() or line.startswith('#'):
            continue
        if line.startswith('== '):
            tables.append((line[3:].strip(), None, []))
            continue
        cells = ['' if c == '""' else c for c in line.split('\t')]
        name, header, rows = tables[-1]
        if header is None:
            tables[-1] = (name, cells, rows)
        else:
            rows.append(cells)
    return tables


def write_string(out, text):
    data = text.encode('utf-8')
    n = len(data)
    while n >= 0x80:
        out.append((n & 0x7F) | 0x80)
        n >>= 7
    out.append(n)
    out.extend(data)


def main():
    out = bytearray()
    tables = read_source(os.path.join(HERE, 'data-source.txt'))
    for name, header, rows in tables:
        rows = rows + [[str(v) for v in r] for r in GENERATORS.get(name, list)()]
        for r in rows:
            if len(r) != len(header):
                raise SystemExit('%s: row %s has %d fields, header has %d' % (name, r[:2], len(r), len(header)))
        write_string(out, str(len(rows)))
        for r in rows:
            for cell in r:
                write_string(out, cell)
        print('%-20s %4d rows' % (name, len(rows)))
    with open(os.path.join(HERE, 'data.bytes'), 'wb') as f:
        f.write(out)
    print('%d tables, %d bytes' % (len(tables), len(out)))


if __name__ == '__main__':
    main()
