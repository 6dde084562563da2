/*
 * Stand-in for the native game library "gamecppDll" (libgamecppDll.so) that 003_pure calls through
 * DllImport (src/cpp/, src/utils/atlaspack/CppRectPack.cs). Shared declarations of the stand-in.
 * The structs mirror the C# StructLayout (Sequential) of their counterparts field for field.
 */
#ifndef GAMECPP_H
#define GAMECPP_H

#include <stddef.h>
#include <stdint.h>

#define GAMECPP_API __attribute__((visibility("default")))

/* pure.cpp.CppBuffer: IntPtr ptr; int size */
typedef struct cpp_buffer {
    void   *ptr;
    int32_t size;
} cpp_buffer;

/* pure.cpp.CppFileReadMode flags */
#define CPP_READ_DECOMPRESS 0x1
#define CPP_READ_EXOR       0x2

/* pure.cpp.CppFileTools.PageInfo: int offset; int size; CppFileReadMode mode; int mask */
typedef struct cpp_page_info {
    int32_t offset;
    int32_t size;
    int32_t mode;
    int32_t mask;
} cpp_page_info;

/* pure.physic.CppLogType: Log, Warning, Error */
#define CPP_LOG    0
#define CPP_WARN   1
#define CPP_ERROR  2

/* error codes returned besides errno values and zlib's (negative) codes */
#define CPP_ERR_NULL   (-100)
#define CPP_ERR_RANGE  (-101)

void gamecpp_log(int type, const char *fmt, ...) __attribute__((format(printf, 2, 3)));

/* Hands the bytes [data, data+size) to `to` as a new malloc'd buffer, inflated when mode asks for
 * it. The Exor flag decrypts nothing: the data the project ships is written plain. Returns 0 or an
 * error code. */
int gamecpp_output(const unsigned char *data, size_t size, int mode, cpp_buffer *to);

/* Inflates zlib or gzip data into a new malloc'd buffer. Returns 0 or a zlib error code. */
int gamecpp_inflate(const unsigned char *src, size_t size, unsigned char **out, size_t *out_size);

/* Reads a whole file (or the page [offset, offset+size) of it when page is not NULL) into a new
 * malloc'd buffer. Returns 0 or an errno value / CPP_ERR_*. */
int gamecpp_read_path(const char *path, const cpp_page_info *page, unsigned char **out, size_t *out_size);

/* dir + "/" + file, malloc'd */
char *gamecpp_join(const char *dir, const char *file);

#endif
