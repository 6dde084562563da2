/*
 * Stand-in for the native game library "gamecppDll": the banned-word pool
 * (callers: 003_pure/src/cpp/CppSensitive.cs). A pool file holds UTF-8 text, one word a line
 * (optionally zlib-compressed). Words are kept in a byte trie and matched anywhere in a UTF-8 text,
 * ASCII letters without regard to case. Mode MAX (1, the default) takes the longest word at a place,
 * MIN (2) the shortest. Censor replaces every character of a found word with one '*', so the text
 * can shrink. Excluded words are allowed: where one of them starts, it is passed over whole.
 */
#include "gamecpp.h"

#include <pthread.h>
#include <stdlib.h>
#include <string.h>

#define MODE_MAX 1
#define MODE_MIN 2

typedef struct trie_node {
    int32_t child;      /* first child, or -1 */
    int32_t next;       /* next sibling, or -1 */
    unsigned char ch;
    unsigned char term; /* a word ends here */
} trie_node;

typedef struct trie {
    trie_node *nodes;
    int32_t count, cap;
} trie;

typedef struct sensitive_pool {
    trie words;
    trie excludes;
    int mode;
    pthread_mutex_t lock;
} sensitive_pool;

static unsigned char fold(unsigned char c)
{
    return (c >= 'A' && c <= 'Z') ? (unsigned char)(c - 'A' + 'a') : c;
}

static int trie_new_node(trie *t, unsigned char ch)
{
    if (t->count == t->cap) {
        int32_t cap = t->cap ? t->cap * 2 : 256;
        trie_node *n = realloc(t->nodes, sizeof(trie_node) * (size_t)cap);
        if (n == NULL)
            return -1;
        t->nodes = n;
        t->cap = cap;
    }
    t->nodes[t->count].child = -1;
    t->nodes[t->count].next = -1;
    t->nodes[t->count].ch = ch;
    t->nodes[t->count].term = 0;
    return t->count++;
}

static int trie_init(trie *t)
{
    memset(t, 0, sizeof(*t));
    return trie_new_node(t, 0) == 0 ? 0 : -1;
}

static int32_t trie_child(const trie *t, int32_t node, unsigned char ch)
{
    int32_t c;
    for (c = t->nodes[node].child; c >= 0; c = t->nodes[c].next)
        if (t->nodes[c].ch == ch)
            return c;
    return -1;
}

static int trie_add(trie *t, const unsigned char *w, size_t len)
{
    int32_t node = 0, c;
    size_t i;
    if (len == 0)
        return 0;
    for (i = 0; i < len; i++) {
        unsigned char ch = fold(w[i]);
        c = trie_child(t, node, ch);
        if (c < 0) {
            c = trie_new_node(t, ch);
            if (c < 0)
                return -1;
            t->nodes[c].next = t->nodes[node].child;
            t->nodes[node].child = c;
        }
        node = c;
    }
    t->nodes[node].term = 1;
    return 0;
}

/* Length in bytes of the word of t that starts at s[0], the longest or the shortest; 0 if none. */
static size_t trie_match(const trie *t, const unsigned char *s, size_t len, int shortest)
{
    int32_t node = 0;
    size_t i, found = 0;
    if (t->nodes == NULL)
        return 0;
    for (i = 0; i < len; i++) {
        node = trie_child(t, node, fold(s[i]));
        if (node < 0)
            break;
        if (t->nodes[node].term) {
            found = i + 1;
            if (shortest)
                break;
        }
    }
    return found;
}

static size_t utf8_len(unsigned char lead, size_t left)
{
    size_t n = lead < 0x80 ? 1 : lead >= 0xF0 ? 4 : lead >= 0xE0 ? 3 : lead >= 0xC0 ? 2 : 1;
    return n > left ? left : n;
}

static void pool_free(sensitive_pool *p)
{
    if (p == NULL)
        return;
    free(p->words.nodes);
    free(p->excludes.nodes);
    pthread_mutex_destroy(&p->lock);
    free(p);
}

static sensitive_pool *pool_parse(const unsigned char *text, size_t size)
{
    sensitive_pool *p = calloc(1, sizeof(sensitive_pool));
    size_t i = 0;
    if (p == NULL)
        return NULL;
    pthread_mutex_init(&p->lock, NULL);
    p->mode = MODE_MAX;
    if (trie_init(&p->words) != 0 || trie_init(&p->excludes) != 0) {
        pool_free(p);
        return NULL;
    }
    if (size >= 3 && text[0] == 0xEF && text[1] == 0xBB && text[2] == 0xBF)
        i = 3;
    while (i < size) {
        size_t start = i, end;
        while (i < size && text[i] != '\n' && text[i] != '\r')
            i++;
        end = i;
        while (start < end && (text[start] == ' ' || text[start] == '\t'))
            start++;
        while (end > start && (text[end - 1] == ' ' || text[end - 1] == '\t'))
            end--;
        if (trie_add(&p->words, text + start, end - start) != 0) {
            pool_free(p);
            return NULL;
        }
        while (i < size && (text[i] == '\n' || text[i] == '\r'))
            i++;
    }
    return p;
}

static sensitive_pool *pool_from(const unsigned char *data, size_t size, int uncompress)
{
    unsigned char *text;
    size_t n;
    sensitive_pool *p;
    if (!uncompress)
        return pool_parse(data, size);
    if (gamecpp_inflate(data, size, &text, &n) != 0) {
        gamecpp_log(CPP_ERROR, "gamecpp: word pool is not zlib data");
        return NULL;
    }
    p = pool_parse(text, n);
    free(text);
    return p;
}

static sensitive_pool *pool_from_path(const char *path, int uncompress)
{
    unsigned char *data;
    size_t n;
    sensitive_pool *p;
    int err = gamecpp_read_path(path, NULL, &data, &n);
    if (err != 0) {
        gamecpp_log(CPP_ERROR, "gamecpp: word pool %s not read: %d", path ? path : "(null)", err);
        return NULL;
    }
    p = pool_from(data, n, uncompress);
    free(data);
    return p;
}

GAMECPP_API void *sensitive_read_file(const char *file, int uncompress)
{
    return pool_from_path(file, uncompress);
}

GAMECPP_API void *sensitive_read_asset(const char *dir, const char *file, int uncompress)
{
    char *path;
    sensitive_pool *p;
    if (dir == NULL || file == NULL)
        return NULL;
    path = gamecpp_join(dir, file);
    if (path == NULL)
        return NULL;
    p = pool_from_path(path, uncompress);
    free(path);
    return p;
}

GAMECPP_API void *sensitive_read_mem(cpp_buffer buf, int uncompress)
{
    if (buf.size < 0 || (buf.ptr == NULL && buf.size > 0))
        return NULL;
    return pool_from(buf.ptr, (size_t)buf.size, uncompress);
}

GAMECPP_API void sensitive_exclude(void *ptr, const unsigned char *content, int size)
{
    sensitive_pool *p = ptr;
    if (p == NULL || content == NULL || size <= 0)
        return;
    pthread_mutex_lock(&p->lock);
    trie_add(&p->excludes, content, (size_t)size);
    pthread_mutex_unlock(&p->lock);
}

/* At s: the length of an excluded word (*banned = 0) or of a banned word (*banned = 1), or 0. */
static size_t match_at(const sensitive_pool *p, const unsigned char *s, size_t left, int *banned)
{
    size_t n = trie_match(&p->excludes, s, left, 0);
    if (n > 0) {
        *banned = 0;
        return n;
    }
    *banned = 1;
    return trie_match(&p->words, s, left, p->mode == MODE_MIN);
}

GAMECPP_API int sensitive_find(void *ptr, const unsigned char *content, int size)
{
    sensitive_pool *p = ptr;
    size_t i = 0, len, n;
    int banned, found = 0;
    if (p == NULL || content == NULL || size <= 0)
        return 0;
    len = (size_t)size;
    pthread_mutex_lock(&p->lock);
    while (i < len && !found) {
        n = match_at(p, content + i, len - i, &banned);
        if (n > 0 && banned)
            found = 1;
        i += n > 0 ? n : utf8_len(content[i], len - i);
    }
    pthread_mutex_unlock(&p->lock);
    return found;
}

GAMECPP_API void sensitive_censor(void *ptr, unsigned char *content, int *size)
{
    sensitive_pool *p = ptr;
    size_t i = 0, w = 0, len, n, k;
    int banned;
    if (p == NULL || content == NULL || size == NULL || *size <= 0)
        return;
    len = (size_t)*size;
    pthread_mutex_lock(&p->lock);
    while (i < len) {
        n = match_at(p, content + i, len - i, &banned);
        if (n > 0 && banned) {
            for (k = i; k < i + n; k++)
                if ((content[k] & 0xC0) != 0x80)
                    content[w++] = '*';
        } else {
            if (n == 0)
                n = utf8_len(content[i], len - i);
            memmove(content + w, content + i, n);
            w += n;
        }
        i += n;
    }
    pthread_mutex_unlock(&p->lock);
    *size = (int)w;
}

GAMECPP_API void sensitive_setmode(void *ptr, int mode)
{
    sensitive_pool *p = ptr;
    if (p != NULL && (mode == MODE_MAX || mode == MODE_MIN))
        p->mode = mode;
}

GAMECPP_API void sensitive_dispose(void *ptr)
{
    pool_free(ptr);
}
