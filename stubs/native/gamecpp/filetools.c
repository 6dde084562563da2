/*
 * Stand-in for the native game library "gamecppDll": file, asset and memory-page reads and the copy
 * from the streaming folder to the persistent folder (callers: 003_pure/src/cpp/CppFileTools.cs).
 * An asset is the file `file` under the folder `dir` that the C# side passes (the streaming assets
 * path); a plain file is read by its path. Pages are [offset, offset+size) slices. Decompress mode
 * inflates zlib (or gzip) data. The Exor mode and cpp_decrupt_buffer decrypt nothing: the data the
 * project ships is written plain.
 */
#include "gamecpp.h"

#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

char *gamecpp_join(const char *dir, const char *file)
{
    size_t dl = strlen(dir), fl = strlen(file);
    char *p = malloc(dl + fl + 2);
    if (p == NULL)
        return NULL;
    memcpy(p, dir, dl);
    if (dl > 0 && dir[dl - 1] != '/' && file[0] != '/')
        p[dl++] = '/';
    memcpy(p + dl, file, fl + 1);
    return p;
}

int gamecpp_read_path(const char *path, const cpp_page_info *page, unsigned char **out, size_t *out_size)
{
    FILE *f;
    long total;
    size_t offset = 0, size;
    unsigned char *buf;
    int err = 0;

    if (path == NULL || out == NULL)
        return CPP_ERR_NULL;
    f = fopen(path, "rb");
    if (f == NULL)
        return errno ? errno : ENOENT;
    if (fseek(f, 0, SEEK_END) != 0 || (total = ftell(f)) < 0) {
        err = errno ? errno : EIO;
        fclose(f);
        return err;
    }
    size = (size_t)total;
    if (page != NULL) {
        if (page->offset < 0 || page->size < 0 || (size_t)page->offset + (size_t)page->size > size) {
            fclose(f);
            return CPP_ERR_RANGE;
        }
        offset = (size_t)page->offset;
        size = (size_t)page->size;
    }
    buf = malloc(size ? size : 1);
    if (buf == NULL) {
        fclose(f);
        return ENOMEM;
    }
    if (fseek(f, (long)offset, SEEK_SET) != 0 || fread(buf, 1, size, f) != size) {
        err = errno ? errno : EIO;
        free(buf);
        fclose(f);
        return err;
    }
    fclose(f);
    *out = buf;
    *out_size = size;
    return 0;
}

int gamecpp_output(const unsigned char *data, size_t size, int mode, cpp_buffer *to)
{
    unsigned char *buf;
    size_t n;
    int err;

    if (to == NULL || (data == NULL && size > 0))
        return CPP_ERR_NULL;
    if (mode & CPP_READ_DECOMPRESS) {
        err = gamecpp_inflate(data, size, &buf, &n);
        if (err != 0)
            return err;
    } else {
        buf = malloc(size ? size : 1);
        if (buf == NULL)
            return ENOMEM;
        if (size)
            memcpy(buf, data, size);
        n = size;
    }
    if (n > 0x7fffffff) {
        free(buf);
        return CPP_ERR_RANGE;
    }
    to->ptr = buf;
    to->size = (int32_t)n;
    return 0;
}

/* Reads path (or a page of it) and hands it on through gamecpp_output. */
static int read_to(const char *path, const cpp_page_info *page, int mode, cpp_buffer *to)
{
    unsigned char *raw;
    size_t n;
    int err = gamecpp_read_path(path, page, &raw, &n);
    if (err != 0)
        return err;
    if ((mode & CPP_READ_DECOMPRESS) == 0) {
        to->ptr = raw;
        to->size = (int32_t)n;
        return 0;
    }
    err = gamecpp_output(raw, n, mode, to);
    free(raw);
    return err;
}

static int read_asset_to(const char *dir, const char *file, const cpp_page_info *page, int mode, cpp_buffer *to)
{
    char *path;
    int err;
    if (dir == NULL || file == NULL || to == NULL)
        return CPP_ERR_NULL;
    path = gamecpp_join(dir, file);
    if (path == NULL)
        return ENOMEM;
    err = read_to(path, page, mode, to);
    free(path);
    return err;
}

GAMECPP_API int cpp_read_asset(const char *dir, const char *file, int mode, cpp_buffer *to)
{
    return read_asset_to(dir, file, NULL, mode, to);
}

GAMECPP_API int cpp_read_asset_block(const char *dir, const char *file, cpp_page_info info, cpp_buffer *to)
{
    return read_asset_to(dir, file, &info, info.mode, to);
}

GAMECPP_API int cpp_read_uncompress_asset(const char *dir, const char *file, cpp_buffer *to)
{
    return read_asset_to(dir, file, NULL, 0, to);
}

GAMECPP_API int cpp_read_file(const char *file, int mode, cpp_buffer *to)
{
    if (to == NULL)
        return CPP_ERR_NULL;
    return read_to(file, NULL, mode, to);
}

GAMECPP_API int cpp_read_file_block(const char *file, cpp_page_info info, cpp_buffer *to)
{
    if (to == NULL)
        return CPP_ERR_NULL;
    return read_to(file, &info, info.mode, to);
}

GAMECPP_API int cpp_read_mem(cpp_buffer src, int mode, cpp_buffer *to)
{
    if (src.size < 0)
        return CPP_ERR_RANGE;
    return gamecpp_output(src.ptr, (size_t)src.size, mode, to);
}

GAMECPP_API int cpp_read_mem_page(cpp_buffer src, cpp_page_info info, cpp_buffer *to)
{
    if (src.ptr == NULL)
        return CPP_ERR_NULL;
    if (info.offset < 0 || info.size < 0 || src.size < 0 || (int64_t)info.offset + info.size > src.size)
        return CPP_ERR_RANGE;
    return gamecpp_output((const unsigned char *)src.ptr + info.offset, (size_t)info.size, info.mode, to);
}

/* Plain stand-in: the data is not encrypted, so the buffer is left as it is. */
GAMECPP_API int cpp_decrupt_buffer(unsigned char *buf, unsigned char seed, int size)
{
    (void)seed;
    if (buf == NULL && size > 0)
        return CPP_ERR_NULL;
    return 0;
}

static int make_dirs(char *path)
{
    char *p;
    for (p = path + 1; *p; p++) {
        if (*p != '/')
            continue;
        *p = 0;
        if (mkdir(path, 0777) != 0 && errno != EEXIST) {
            *p = '/';
            return errno;
        }
        *p = '/';
    }
    return 0;
}

GAMECPP_API int cpp_copy_stream_persistent(const char *src, const char *dst, const char *file)
{
    char *from, *to;
    unsigned char *data = NULL;
    size_t n;
    FILE *f;
    int err;

    if (src == NULL || dst == NULL || file == NULL)
        return CPP_ERR_NULL;
    from = gamecpp_join(src, file);
    to = gamecpp_join(dst, file);
    if (from == NULL || to == NULL) {
        err = ENOMEM;
        goto done;
    }
    err = gamecpp_read_path(from, NULL, &data, &n);
    if (err != 0)
        goto done;
    err = make_dirs(to);
    if (err != 0)
        goto done;
    f = fopen(to, "wb");
    if (f == NULL) {
        err = errno ? errno : EIO;
        goto done;
    }
    if (fwrite(data, 1, n, f) != n)
        err = errno ? errno : EIO;
    if (fclose(f) != 0 && err == 0)
        err = errno ? errno : EIO;
done:
    free(data);
    free(from);
    free(to);
    return err;
}
