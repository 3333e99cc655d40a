/* Stand-in for the native conversion engine (ConversionEngine.dll / UpdateEngine.dll), which cannot
 * be had. It is a plain, small re-implementation written from the C# callers in
 * src/MessageProcessor: it reads the source configuration, keeps a neutral model of it and turns it
 * into the target's objects. It is not the vendor's engine. */
#ifndef ENGINE_STANDIN_H
#define ENGINE_STANDIN_H

#include <stdint.h>
#include <stdio.h>
#include <jansson.h>

#define EXPORT __attribute__((visibility("default")))

typedef struct { int32_t ResultID; char *ErrorMessage; char *Data; char *Cache; char *Log; int32_t CacheSize; } EngineResult;
typedef struct { int32_t ResultID; char *ReportInfo; char *FilePathInfo; char *FileLineInfo; } Engine_Info;
typedef struct { int32_t nYear, nMonth, nDay, nHour, nMinute, nMajor, nMinor, nPatch; char *pBuildNum; } BuildInfo;
typedef struct { int32_t ResultID; char *ErrorMessage; char *SN; char *ExpDate; char *HID; } DLLKeyVerifyResult;

/* ---- arguments, paths, files (util.c) ---- */
typedef struct { int argc; char **argv; } Args;
const char *arg(const Args *a, const char *flag);           /* value after flag, or NULL */
char *map_path(const char *p);                              /* malloc'd, Windows separators mapped as Mono does */
char *read_file(const char *path, size_t *len);             /* malloc'd, valid UTF-8 (Latin-1 fallback) */
int mkdirs(const char *path);
char *path_join(const char *a, const char *b);              /* malloc'd */
char *base_name(const char *p);                             /* malloc'd, after the last / or \ or : */
char *dir_name(const char *p);                              /* malloc'd */
void set_last_config_dir(const char *dir);
char *get_last_config_dir(void);                            /* malloc'd or NULL */

/* ---- text helpers ---- */
typedef struct { char **w; int n; } Words;
Words split_words(const char *line);                        /* whitespace split, "quoted" kept whole */
void free_words(Words *w);
const char *wd(const Words *w, int i);                      /* word i or "" */
int is_ipv4(const char *s);
char *mask_from_len(int len);                               /* malloc'd dotted mask */
int len_from_mask(const char *mask);
void split_prefix(const char *s, char **ip, char **mask);   /* "a.b.c.d/n" or "a.b.c.d" -> malloc'd ip and mask */
char **split_lines(char *buf, int *n);                      /* in place; array malloc'd */

/* ---- status shown by ConversionEngineInfo ---- */
void status_set(const char *phase, const char *file);
void status_idle(void);

/* ---- model: one json object per virtual system ----
 * {"hostname","version","zonebased",interfaces[],routes[],addresses[],addrgrps[],services[],svcgrps[],rules[],unconverted[]} */
typedef struct { json_t *vdoms; const char *series; } Parse; /* vdoms: name -> model */
json_t *vd(Parse *p, const char *name);
void m_set(json_t *m, const char *key, const char *val);
json_t *m_intf(json_t *m, const char *name, const char *alias, const char *ip, const char *mask, const char *type,
               const char *parent, const char *vlanid);
json_t *m_find(json_t *m, const char *list, const char *name);
void m_route(json_t *m, const char *net, const char *mask, const char *gw, const char *intf, const char *dist);
void m_addr(json_t *m, const char *name, const char *ip, const char *mask, const char *comment);
void m_range(json_t *m, const char *name, const char *first, const char *last);
void m_member(json_t *m, const char *list, const char *group, const char *member);
void m_svc(json_t *m, const char *name, const char *proto, const char *ports);
json_t *m_rule(json_t *m, const char *id);
void r_add(json_t *rule, const char *list, const char *name);
char *m_inline_addr(json_t *m, const char *ip, const char *mask);  /* malloc'd name of a generated address */
char *m_inline_svc(json_t *m, const char *proto, const char *ports);
void m_skip(json_t *m, Parse *p, int line, const char *text);

/* ---- readers (readers.c, cpreader.c) ---- */
const char *svc_ref(json_t *m, const char *name);         /* well-known names defined on first use */
int read_cisco(Parse *p, const char *file, const char *ctx);
json_t *cisco_contexts(const char *file);                   /* ParseVDOM answer, or NULL if no contexts */
int read_screenos(Parse *p, const char *file);
int read_junos(Parse *p, const char *file);
int read_pan(Parse *p, const char *file);
int read_sidewinder(Parse *p, const char *file);
int read_stonesoft(Parse *p, const char *file);
int read_sonicwall(Parse *p, const char *file);
int read_tippingpoint(Parse *p, const char *file);
int read_lucent(Parse *p, const char *taglist, json_t *assign);
int read_checkpoint(Parse *p, const char *objects, const char *rules, const char *domain, json_t *packages, json_t *firewalls);
json_t *checkpoint_mds(const char *mds, const char *mdsobj, const char *assign, json_t *log);
json_t *parse_routes_output(const char *file, json_t *log);

/* tiny XML tree (xml.c) */
typedef struct XNode { char *name; char **attr; int nattr; char *text; struct XNode **kid; int nkid; } XNode;
XNode *xml_parse(const char *buf);
void xml_free(XNode *n);
const char *x_attr(const XNode *n, const char *name);
XNode *x_child(const XNode *n, const char *name);
XNode *x_path(const XNode *n, const char *path);             /* "a/b/c" children by name */
const char *x_text(const XNode *n, const char *path);

/* ---- log ---- */
void log_add(json_t *log, const char *category, int level, const char *from, const char *content);
#endif
