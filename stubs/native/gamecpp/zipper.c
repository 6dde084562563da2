/*
 * Stand-in for the native game library "gamecppDll": zip and unzip of byte buffers
 * (callers: 003_pure/src/cpp/CppZipper.cs), handed on to zlib. cpp_zip writes the zlib format;
 * cpp_unzip (and every Decompress read) takes zlib or gzip data.
 */
#include "gamecpp.h"

#include <stdlib.h>
#include <string.h>
#include <zlib.h>

int gamecpp_inflate(const unsigned char *src, size_t size, unsigned char **out, size_t *out_size)
{
    z_stream zs;
    size_t cap = size * 4 + 256, used = 0;
    unsigned char *buf = malloc(cap), *grown;
    int ret;

    if (buf == NULL)
        return Z_MEM_ERROR;
    memset(&zs, 0, sizeof(zs));
    if (inflateInit2(&zs, 15 + 32) != Z_OK) {
        free(buf);
        return Z_MEM_ERROR;
    }
    zs.next_in = (Bytef *)src;
    zs.avail_in = (uInt)size;
    do {
        if (used == cap) {
            cap *= 2;
            grown = realloc(buf, cap);
            if (grown == NULL) {
                ret = Z_MEM_ERROR;
                break;
            }
            buf = grown;
        }
        zs.next_out = buf + used;
        zs.avail_out = (uInt)(cap - used);
        ret = inflate(&zs, Z_NO_FLUSH);
        used = cap - zs.avail_out;
        if (ret == Z_BUF_ERROR && zs.avail_in == 0)
            ret = Z_DATA_ERROR; /* input ends before the stream does */
    } while (ret == Z_OK || (ret == Z_BUF_ERROR && zs.avail_out == 0));
    inflateEnd(&zs);
    if (ret != Z_STREAM_END) {
        free(buf);
        return ret == Z_OK ? Z_DATA_ERROR : ret;
    }
    *out = buf;
    *out_size = used;
    return 0;
}

GAMECPP_API int cpp_zip(const unsigned char *b, int size, int level, cpp_buffer *to)
{
    uLongf n;
    unsigned char *buf;
    int ret;

    if (to == NULL || (b == NULL && size > 0))
        return CPP_ERR_NULL;
    if (size < 0)
        return CPP_ERR_RANGE;
    n = compressBound((uLong)size);
    buf = malloc(n);
    if (buf == NULL)
        return Z_MEM_ERROR;
    ret = compress2(buf, &n, b, (uLong)size, level);
    if (ret != Z_OK) {
        free(buf);
        return ret;
    }
    to->ptr = buf;
    to->size = (int32_t)n;
    return 0;
}

GAMECPP_API int cpp_unzip(const unsigned char *b, int size, cpp_buffer *to)
{
    if (to == NULL || b == NULL)
        return CPP_ERR_NULL;
    if (size < 0)
        return CPP_ERR_RANGE;
    return gamecpp_output(b, (size_t)size, CPP_READ_DECOMPRESS, to);
}
