/* Stand-in for StrCmpLogicalW from Windows' shlwapi.dll, which NaturalStringComparer calls.
   The build compiles it into libshlwapi.so beside the exe, the name Mono looks up for
   "shlwapi.dll". Runs of digits compare as numbers, the rest without regard to case. */
#include <stdint.h>
#include <wctype.h>

static int is_digit(uint16_t c)
{
    return c >= '0' && c <= '9';
}

int StrCmpLogicalW(const uint16_t *x, const uint16_t *y)
{
    while (*x && *y)
    {
        if (is_digit(*x) && is_digit(*y))
        {
            /* Without leading zeros the longer run is the larger number; runs of one length
               compare digit by digit. */
            while (*x == '0') x++;
            while (*y == '0') y++;
            const uint16_t *xs = x, *ys = y;
            while (is_digit(*x)) x++;
            while (is_digit(*y)) y++;
            if (x - xs != y - ys)
                return x - xs < y - ys ? -1 : 1;
            for (; xs < x; xs++, ys++)
                if (*xs != *ys)
                    return *xs < *ys ? -1 : 1;
            continue;
        }
        wint_t a = towlower(*x), b = towlower(*y);
        if (a != b)
            return a < b ? -1 : 1;
        x++;
        y++;
    }
    return (*x != 0) - (*y != 0);
}
