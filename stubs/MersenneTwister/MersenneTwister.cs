// Stand-in for the MersenneTwister class: the MT19937 generator, written from its standard description.
// Setting Seed reseeds; Next(min, max) includes max.
public class MersenneTwister
{
    const int N = 624, M = 397;
    readonly uint[] mt = new uint[N];
    int index;

    public MersenneTwister()
    {
        Seed = 5489u;
    }

    public uint Seed
    {
        set
        {
            mt[0] = value;
            for (int k = 1; k < N; k++) mt[k] = 1812433253u * (mt[k - 1] ^ (mt[k - 1] >> 30)) + (uint)k;
            index = N;
        }
    }

    uint NextUInt()
    {
        if (index >= N)
        {
            for (int k = 0; k < N; k++)
            {
                uint y = (mt[k] & 0x80000000u) | (mt[(k + 1) % N] & 0x7fffffffu);
                mt[k] = mt[(k + M) % N] ^ (y >> 1) ^ ((y & 1u) != 0 ? 0x9908b0dfu : 0u);
            }
            index = 0;
        }
        uint r = mt[index++];
        r ^= r >> 11;
        r ^= (r << 7) & 0x9d2c5680u;
        r ^= (r << 15) & 0xefc60000u;
        r ^= r >> 18;
        return r;
    }

    public int Next(int min, int max)
    {
        if (max <= min) return min;
        ulong range = (ulong)((long)max - min + 1);
        return (int)(min + (long)((NextUInt() * range) >> 32));
    }
}
