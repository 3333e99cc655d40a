/* Stand-in for the native conversion engine: shared plumbing (arguments, paths, text, the neutral
 * model and the log). Not the vendor's engine; written from the C# callers. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <errno.h>
#include <pthread.h>
#include <sys/stat.h>
#include <time.h>

const char *arg(const Args *a, const char *flag)
{
    for (int i = 1; i + 1 < a->argc; i += 2)
        if (a->argv[i] && strcmp(a->argv[i], flag) == 0)
            return a->argv[i + 1];
    return NULL;
}

char *map_path(const char *p)
{
    if (!p) return NULL;
    char *s = strdup(p);
    if (getenv("MONO_IOMAP")) {
        for (char *c = s; *c; c++) if (*c == '\\') *c = '/';
        if (isalpha((unsigned char)s[0]) && s[1] == ':') memmove(s, s + 2, strlen(s + 2) + 1);
    }
    return s;
}

static int valid_utf8(const unsigned char *s, size_t n)
{
    for (size_t i = 0; i < n;) {
        unsigned c = s[i];
        int k = c < 0x80 ? 0 : (c >> 5) == 6 ? 1 : (c >> 4) == 14 ? 2 : (c >> 3) == 30 ? 3 : -1;
        if (k < 0 || i + k >= n + (k == 0)) return 0;
        for (int j = 1; j <= k; j++) if ((s[i + j] & 0xC0) != 0x80) return 0;
        i += k + 1;
    }
    return 1;
}

char *read_file(const char *path, size_t *len)
{
    char *mp = map_path(path);
    FILE *f = mp ? fopen(mp, "rb") : NULL;
    free(mp);
    if (!f) return NULL;
    size_t cap = 4096, n = 0;
    char *b = malloc(cap);
    size_t r;
    while ((r = fread(b + n, 1, cap - n - 1, f)) > 0) {
        n += r;
        if (cap - n < 2) b = realloc(b, cap *= 2);
    }
    fclose(f);
    b[n] = 0;
    if (memchr(b, 0, n)) n = strlen(b);
    if (!valid_utf8((unsigned char *)b, n)) {          /* Latin-1: each byte is its own code point */
        char *u = malloc(n * 2 + 1), *o = u;
        for (size_t i = 0; i < n; i++) {
            unsigned char c = b[i];
            if (c < 0x80) *o++ = c;
            else { *o++ = 0xC0 | (c >> 6); *o++ = 0x80 | (c & 0x3F); }
        }
        *o = 0;
        free(b);
        b = u;
        n = o - u;
    }
    if (len) *len = n;
    return b;
}

int mkdirs(const char *path)
{
    char *p = map_path(path);
    for (char *c = p + 1; *c; c++)
        if (*c == '/') { *c = 0; mkdir(p, 0777); *c = '/'; }
    int r = mkdir(p, 0777);
    free(p);
    return r == 0 || errno == EEXIST ? 0 : -1;
}

char *path_join(const char *a, const char *b)
{
    size_t n = strlen(a);
    char *r = malloc(n + strlen(b) + 2);
    sprintf(r, n && (a[n - 1] == '/' || a[n - 1] == '\\') ? "%s%s" : "%s/%s", a, b);
    return r;
}

char *base_name(const char *p)
{
    const char *b = p;
    for (const char *c = p; *c; c++) if (*c == '/' || *c == '\\' || *c == ':') b = c + 1;
    return strdup(b);
}

char *dir_name(const char *p)
{
    char *d = map_path(p);
    char *s = strrchr(d, '/');
    if (s) *s = 0; else strcpy(d, ".");
    return d;
}

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char *last_dir, *st_phase, *st_file;
static int st_running;

void set_last_config_dir(const char *dir)
{
    pthread_mutex_lock(&lock);
    free(last_dir);
    last_dir = strdup(dir);
    pthread_mutex_unlock(&lock);
}

char *get_last_config_dir(void)
{
    pthread_mutex_lock(&lock);
    char *r = last_dir ? strdup(last_dir) : NULL;
    pthread_mutex_unlock(&lock);
    return r;
}

void status_set(const char *phase, const char *file)
{
    pthread_mutex_lock(&lock);
    free(st_phase); free(st_file);
    st_phase = strdup(phase);
    st_file = file ? strdup(file) : NULL;
    st_running = 1;
    pthread_mutex_unlock(&lock);
}

void status_idle(void)
{
    pthread_mutex_lock(&lock);
    st_running = 0;
    pthread_mutex_unlock(&lock);
}

EXPORT Engine_Info ConversionEngineInfo(Engine_Info in)
{
    (void)in;
    Engine_Info r = { -1, NULL, NULL, NULL };
    pthread_mutex_lock(&lock);
    if (st_running) {
        const char *f = st_file ? st_file : "";
        r.ResultID = 0;
        r.ReportInfo = malloc(strlen(st_phase) + strlen(f) + 4);
        sprintf(r.ReportInfo, "%s%s%s", st_phase, *f ? ": " : "", f);
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* ---- text ---- */
Words split_words(const char *line)
{
    /* whitespace-separated words; a quote (" or ') at a word's start or after '=' quotes up to its match */
    Words w = { NULL, 0 };
    const char *c = line;
    char *b = malloc(strlen(line) + 1);
    while (*c) {
        while (*c && isspace((unsigned char)*c)) c++;
        if (!*c) break;
        size_t n = 0;
        char q = 0;
        while (*c && (q || !isspace((unsigned char)*c))) {
            if (q && *c == q) q = 0;
            else if (!q && (*c == '"' || *c == '\'') && (n == 0 || b[n - 1] == '=')) q = *c;
            else b[n++] = *c;
            c++;
        }
        w.w = realloc(w.w, sizeof(char *) * (w.n + 1));
        w.w[w.n++] = strndup(b, n);
    }
    free(b);
    return w;
}

void free_words(Words *w)
{
    for (int i = 0; i < w->n; i++) free(w->w[i]);
    free(w->w);
    w->w = NULL; w->n = 0;
}

const char *wd(const Words *w, int i) { return i >= 0 && i < w->n ? w->w[i] : ""; }

int is_ipv4(const char *s)
{
    int a, b, c, d; char x;
    return s && sscanf(s, "%d.%d.%d.%d%c", &a, &b, &c, &d, &x) == 4 && a >= 0 && a < 256 && b >= 0 && b < 256
        && c >= 0 && c < 256 && d >= 0 && d < 256;
}

char *mask_from_len(int len)
{
    uint32_t m = len <= 0 ? 0 : len >= 32 ? 0xFFFFFFFFu : ~((1u << (32 - len)) - 1);
    char *r = malloc(16);
    sprintf(r, "%u.%u.%u.%u", m >> 24, (m >> 16) & 255, (m >> 8) & 255, m & 255);
    return r;
}

int len_from_mask(const char *mask)
{
    unsigned a, b, c, d;
    if (!mask || sscanf(mask, "%u.%u.%u.%u", &a, &b, &c, &d) != 4) return 32;
    uint32_t m = a << 24 | b << 16 | c << 8 | d;
    int n = 0;
    while (m & 0x80000000u) { n++; m <<= 1; }
    return n;
}

void split_prefix(const char *s, char **ip, char **mask)
{
    const char *sl = strchr(s, '/');
    if (sl) {
        *ip = strndup(s, sl - s);
        *mask = strchr(sl + 1, '.') ? strdup(sl + 1) : mask_from_len(atoi(sl + 1));
    } else {
        *ip = strdup(s);
        *mask = strdup("255.255.255.255");
    }
}

char **split_lines(char *buf, int *n)
{
    int cap = 64;
    char **l = malloc(sizeof(char *) * cap);
    *n = 0;
    for (char *c = buf; c && *c;) {
        char *e = strchr(c, '\n');
        if (e) *e = 0;
        size_t k = strlen(c);
        if (k && c[k - 1] == '\r') c[k - 1] = 0;
        if (*n == cap) l = realloc(l, sizeof(char *) * (cap *= 2));
        l[(*n)++] = c;
        c = e ? e + 1 : NULL;
    }
    return l;
}

/* ---- model ---- */
static const char *lists[] = { "interfaces", "routes", "addresses", "addrgrps", "services", "svcgrps", "rules", "unconverted" };

json_t *vd(Parse *p, const char *name)
{
    json_t *m = json_object_get(p->vdoms, name);
    if (m) return m;
    m = json_object();
    for (size_t i = 0; i < sizeof lists / sizeof *lists; i++) json_object_set_new(m, lists[i], json_array());
    json_object_set_new(p->vdoms, name, m);
    return m;
}

void m_set(json_t *m, const char *key, const char *val)
{
    if (val) json_object_set_new(m, key, json_string(val));
}

static void put(json_t *o, const char *k, const char *v)
{
    if (v && *v) json_object_set_new(o, k, json_string(v));
}

json_t *m_find(json_t *m, const char *list, const char *name)
{
    size_t i; json_t *e;
    json_array_foreach(json_object_get(m, list), i, e)
        if (name && strcmp(json_string_value(json_object_get(e, "name")), name) == 0) return e;
    return NULL;
}

json_t *m_intf(json_t *m, const char *name, const char *alias, const char *ip, const char *mask, const char *type,
               const char *parent, const char *vlanid)
{
    json_t *e = m_find(m, "interfaces", name);
    if (!e) {
        e = json_object();
        put(e, "name", name);
        json_object_set_new(e, "type", json_string("physical"));
        json_object_set_new(e, "status", json_string("up"));
        json_array_append_new(json_object_get(m, "interfaces"), e);
    }
    put(e, "alias", alias); put(e, "ip", ip); put(e, "mask", mask); put(e, "type", type);
    put(e, "parent", parent); put(e, "vlanid", vlanid);
    return e;
}

void m_route(json_t *m, const char *net, const char *mask, const char *gw, const char *intf, const char *dist)
{
    json_t *e = json_object();
    put(e, "net", net); put(e, "mask", mask); put(e, "gw", gw); put(e, "intf", intf);
    put(e, "dist", dist && *dist ? dist : "10");
    json_array_append_new(json_object_get(m, "routes"), e);
}

void m_addr(json_t *m, const char *name, const char *ip, const char *mask, const char *comment)
{
    if (m_find(m, "addresses", name)) return;
    json_t *e = json_object();
    put(e, "name", name); put(e, "ip", ip); put(e, "mask", mask ? mask : "255.255.255.255"); put(e, "comment", comment);
    json_array_append_new(json_object_get(m, "addresses"), e);
}

void m_range(json_t *m, const char *name, const char *first, const char *last)
{
    if (m_find(m, "addresses", name)) return;
    json_t *e = json_object();
    put(e, "name", name); put(e, "first", first); put(e, "last", last);
    json_array_append_new(json_object_get(m, "addresses"), e);
}

void m_member(json_t *m, const char *list, const char *group, const char *member)
{
    json_t *g = m_find(m, list, group);
    if (!g) {
        g = json_object();
        put(g, "name", group);
        json_object_set_new(g, "members", json_array());
        json_array_append_new(json_object_get(m, list), g);
    }
    if (member && *member) json_array_append_new(json_object_get(g, "members"), json_string(member));
}

void m_svc(json_t *m, const char *name, const char *proto, const char *ports)
{
    json_t *e = m_find(m, "services", name);
    if (!e) {
        e = json_object();
        put(e, "name", name);
        json_array_append_new(json_object_get(m, "services"), e);
    }
    const char *old = json_string_value(json_object_get(e, "proto"));
    if (old && strcmp(old, proto) != 0) proto = "tcp-udp";
    put(e, "proto", proto);
    const char *op = json_string_value(json_object_get(e, "ports"));
    if (op && ports && !strstr(op, ports)) {
        char *both = malloc(strlen(op) + strlen(ports) + 2);
        sprintf(both, "%s %s", op, ports);
        put(e, "ports", both);
        free(both);
    } else put(e, "ports", ports);
}

json_t *m_rule(json_t *m, const char *id)
{
    json_t *r = m_find(m, "rules", id);
    if (r) return r;
    r = json_object();
    put(r, "name", id);
    json_object_set_new(r, "action", json_string("accept"));
    json_object_set_new(r, "enabled", json_true());
    json_array_append_new(json_object_get(m, "rules"), r);
    return r;
}

void r_add(json_t *rule, const char *list, const char *name)
{
    if (!name || !*name) return;
    json_t *a = json_object_get(rule, list);
    if (!a) json_object_set_new(rule, list, a = json_array());
    json_array_append_new(a, json_string(name));
}

char *m_inline_addr(json_t *m, const char *ip, const char *mask)
{
    char *n = malloc(64);
    int len = len_from_mask(mask);
    if (len == 32) snprintf(n, 64, "h-%s", ip); else snprintf(n, 64, "n-%s/%d", ip, len);
    m_addr(m, n, ip, mask, NULL);
    json_object_set_new(m_find(m, "addresses", n), "selfgen", json_true());
    return n;
}

char *m_inline_svc(json_t *m, const char *proto, const char *ports)
{
    char *n = malloc(strlen(proto) + strlen(ports) + 2);
    sprintf(n, "%s-%s", proto, ports);
    m_svc(m, n, proto, ports);
    return n;
}

void m_skip(json_t *m, Parse *p, int line, const char *text)
{
    (void)p;
    char buf[512];
    if (line) snprintf(buf, sizeof buf, "line %d: %s", line, text); else snprintf(buf, sizeof buf, "%s", text);
    json_array_append_new(json_object_get(m, "unconverted"), json_string(buf));
}

void log_add(json_t *log, const char *category, int level, const char *from, const char *content)
{
    json_t *a = json_object_get(log, category);
    if (!a) json_object_set_new(log, category, a = json_array());
    char t[8];
    time_t now = time(NULL);
    struct tm tm;
    localtime_r(&now, &tm);
    strftime(t, sizeof t, "%H:%M", &tm);
    json_array_append_new(a, json_pack("{s:i,s:s,s:s,s:s,s:s}", "Level", level, "Time", t, "From", from,
                                       "Content", content, "Comment", ""));
}
