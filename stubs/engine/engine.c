/* Stand-in for the native conversion engine (ConversionEngine.dll), built as libConversionEngine.so.
 * The real multi-vendor engine cannot be had; this plain replacement implements the calls the C#
 * makes (src/MessageProcessor/EngineWrapper.cs) from what its callers expect: pre-parse, parse,
 * convert to the tuning model, report, route and MDS files, build info, machine id. Licences are
 * never accepted. Not the vendor's engine. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <time.h>

#ifndef ENGINE_MAJOR
#define ENGINE_MAJOR 1
#endif
#ifndef ENGINE_MINOR
#define ENGINE_MINOR 0
#endif
#ifndef ENGINE_PATCH
#define ENGINE_PATCH 0
#endif
#ifndef ENGINE_BUILD
#define ENGINE_BUILD "0001"
#endif

#define EQ(a, b) (strcmp((a), (b)) == 0)
#define S(j) json_string_value(j)
#define G(o, k) json_string_value(json_object_get((o), (k)))

static char *dump(json_t *j)
{
    char *s = j ? json_dumps(j, JSON_COMPACT | JSON_ENSURE_ASCII | JSON_ENCODE_ANY) : NULL;
    return s ? s : strdup("{}");
}

static EngineResult result(int id, const char *err, json_t *data, json_t *cache, json_t *log)
{
    EngineResult r = { id, NULL, NULL, NULL, NULL, 0 };
    if (err) r.ErrorMessage = strdup(err);          /* read by the C#, never freed by it */
    if (data) r.Data = dump(data);
    if (cache) { r.Cache = dump(cache); r.CacheSize = (int32_t)strlen(r.Cache); }
    r.Log = dump(log);
    json_decref(data); json_decref(cache); json_decref(log);
    status_idle();
    return r;
}

static EngineResult failure(const char *fmt, const char *what)
{
    char msg[1024];
    snprintf(msg, sizeof msg, fmt, what ? what : "");
    return result(-1, msg, NULL, NULL, json_object());
}

/* read one vendor's source into p; returns 0, or -1 when unreadable, -2 when the vendor has no reader,
 * -3 when the file is not in the vendor's syntax */
static int parse_source(Parse *p, const char *mode, const char *series, const char *cfg, const char *ctx, const Args *a,
                        json_t *extra)
{
    p->series = series;
    if (!mode) return -2;
    if (EQ(mode, "cisco")) return read_cisco(p, cfg, ctx);
    if (EQ(mode, "juniper")) return series && EQ(series, "netscreen") ? read_screenos(p, cfg) : read_junos(p, cfg);
    if (EQ(mode, "pan")) return read_pan(p, cfg);
    if (EQ(mode, "mcafee")) return series && EQ(series, "stonesoft") ? read_stonesoft(p, cfg) : read_sidewinder(p, cfg);
    if (EQ(mode, "sonicwall")) return read_sonicwall(p, cfg);
    if (EQ(mode, "tippingpoint")) return read_tippingpoint(p, cfg);
    if (EQ(mode, "lucent")) return read_lucent(p, cfg, json_object_get(extra, "LucentPolicyAssign"));
    if (EQ(mode, "checkpoint"))
        return read_checkpoint(p, cfg, arg(a, "-ckprule"), ctx, json_object_get(extra, "PolicyPackage"), json_object_get(extra, "Firewall"));
    return -2;
}

static EngineResult parse_failed(int rc, const char *mode, const char *cfg)
{
    if (rc == -2) return failure("The source vendor \"%s\" is not implemented by this engine build.", mode);
    if (rc == -3) return failure("The source configuration is not in a format this engine reads for its vendor: %s", cfg);
    return failure("Unable to read the source configuration: %s", cfg);
}

static json_t *vdom_keys(Parse *p)
{
    json_t *a = json_array();
    const char *k; json_t *v;
    json_object_foreach(p->vdoms, k, v) if (EQ(k, "root") && json_object_size(p->vdoms) > 1 && !json_array_size(json_object_get(v, "interfaces"))) ; else json_array_append_new(a, json_string(k));
    return a;
}

EXPORT EngineResult ParseVDOM(int32_t argc, char **argv, const char *code, const char *sign)
{
    (void)code; (void)sign;
    Args a = { argc, argv };
    const char *mode = arg(&a, "-mode"), *series = arg(&a, "-series");
    char *cfg = map_path(arg(&a, "-config"));
    status_set("Pre-parsing", cfg);
    if (!cfg) return failure("No source configuration was given.%s", "");
    char *dir = dir_name(cfg);
    set_last_config_dir(dir);
    free(dir);
    json_t *data;
    if (mode && EQ(mode, "cisco")) {
        data = cisco_contexts(cfg);
        if (!data) {
            char *t = read_file(cfg, NULL);
            if (!t) { EngineResult r = failure("Unable to read the source configuration: %s", cfg); free(cfg); return r; }
            free(t);
            data = json_pack("{s:[]}", "VDOMs");
        }
    } else {
        Parse p = { json_object(), series };
        int rc = mode && (EQ(mode, "lucent") || EQ(mode, "checkpoint")) ? -2 : parse_source(&p, mode, series, cfg, NULL, &a, NULL);
        if (rc) { json_decref(p.vdoms); EngineResult r = parse_failed(rc, mode, cfg); free(cfg); return r; }
        data = json_pack("{s:o}", "VDOMs", vdom_keys(&p));
        json_decref(p.vdoms);
    }
    free(cfg);
    return result(0, NULL, data, json_string(""), json_object());
}

static json_t *first_phase_intf(json_t *e, const char *vdom)
{
    const char *fw = G(e, "fw");
    return json_pack("{s:s,s:n,s:s?,s:n,s:s?,s:s?,s:s,s:s,s:s,s:s?,s:s?,s:n,s:n,s:s,s:s?,s:n,s:b,s:n}",
        "OrigName", G(e, "name"), "MapName", "Alias", G(e, "alias"), "Mode", "IP", G(e, "ip"), "Netmask", G(e, "mask"),
        "Status", G(e, "status"), "Type", G(e, "type"), "Firewall", fw ? fw : vdom, "VlanIF", G(e, "parent"),
        "VlanID", G(e, "vlanid"), "AllowAccess", "Mtu", "Vdom", vdom, "Description", G(e, "description"), "FGPort",
        "MarkedAsVLan", 0, "AggregateMember");
}

static uint32_t ip4(const char *s)
{
    unsigned a = 0, b = 0, c = 0, d = 0;
    if (s) sscanf(s, "%u.%u.%u.%u", &a, &b, &c, &d);
    return a << 24 | b << 16 | c << 8 | d;
}

/* the interface whose subnet holds the gateway */
static json_t *intf_for_gateway(json_t *m, const char *gw)
{
    size_t i; json_t *e;
    json_array_foreach(json_object_get(m, "interfaces"), i, e) {
        uint32_t mk = ip4(G(e, "mask"));
        if (gw && G(e, "ip") && mk && (ip4(G(e, "ip")) & mk) == (ip4(gw) & mk)) return e;
    }
    return NULL;
}

static json_t *route_json(json_t *r, const char *intf)
{
    const char *gw = G(r, "gw");
    int bh = intf && EQ(intf, "blackhole");
    return json_pack("{s:s?,s:s?,s:s?,s:s,s:s?,s:b}", "Interface", bh ? NULL : intf, "Network", G(r, "net"), "NetMask",
                     G(r, "mask"), "Gateway", gw ? gw : "0.0.0.0", "Distance", G(r, "dist"), "BlackHole", bh);
}

static void log_unconverted(json_t *log, json_t *m, const char *from)
{
    size_t i; json_t *u;
    json_array_foreach(json_object_get(m, "unconverted"), i, u) log_add(log, "Unconverted", 4, from, S(u));
}

EXPORT EngineResult ParseTest(int32_t argc, char **argv, int32_t numVDOM, char **VDOM, const char *code, const char *sign)
{
    (void)code; (void)sign;
    Args a = { argc, argv };
    const char *mode = arg(&a, "-mode"), *series = arg(&a, "-series");
    const char *ctx = arg(&a, "-selectedvdom");
    int cp = mode && EQ(mode, "checkpoint"), lucent = mode && EQ(mode, "lucent");
    if (cp) ctx = numVDOM > 0 && VDOM[0] ? VDOM[0] : "root";
    char *cfg = lucent ? strdup(arg(&a, "-config") ? arg(&a, "-config") : "") : map_path(arg(&a, "-config"));
    if (!cfg) return failure("No source configuration was given.%s", "");
    if (!lucent && access(cfg, R_OK) != 0 && !strchr(cfg, '/')) {     /* a context file named relative to the system file */
        char *dir = get_last_config_dir();
        if (dir) { char *j = path_join(dir, cfg); free(cfg); cfg = j; free(dir); }
    }
    status_set("Parsing", cfg);
    json_t *extra = json_pack("{s:o,s:o,s:o}", "LucentPolicyAssign", json_object(), "PolicyPackage", json_array(), "Firewall", json_array());
    Parse p = { json_object(), series };
    int rc = parse_source(&p, mode, series, cfg, ctx, &a, extra);
    if (rc) { json_decref(p.vdoms); json_decref(extra); EngineResult r = parse_failed(rc, mode, cfg); free(cfg); return r; }
    json_t *intf = json_object(), *routes = json_object(), *vpns = json_object(), *vlist = json_array(), *log = json_object();
    const char *version = "", *key; json_t *m;
    json_object_foreach(p.vdoms, key, m) {
        int selected = numVDOM <= 0 || cp || lucent || (mode && EQ(mode, "cisco"));
        for (int i = 0; !selected && i < numVDOM; i++) if (VDOM[i] && EQ(VDOM[i], key)) selected = 1;
        if (!selected) continue;
        json_array_append_new(vlist, json_string(key));
        if (G(m, "version")) version = G(m, "version");
        size_t i; json_t *e;
        json_array_foreach(json_object_get(m, "interfaces"), i, e) {
            const char *k = G(e, "fw") ? G(e, "fw") : key;
            json_t *l = json_object_get(intf, k);
            if (!l) json_object_set_new(intf, k, l = json_array());
            json_array_append_new(l, first_phase_intf(e, key));
        }
        json_t *rl = json_array();
        json_array_foreach(json_object_get(m, "routes"), i, e) {       /* a route that names only its gateway: the interface that holds it */
            json_t *x = G(e, "intf") ? NULL : intf_for_gateway(m, G(e, "gw"));
            json_array_append_new(rl, route_json(e, x ? G(x, "name") : G(e, "intf")));
        }
        json_object_set_new(routes, key, rl);
        const char *vk; json_t *vl = json_array();
        json_object_foreach(json_object_get(m, "vpns"), vk, e) json_array_append(vl, e);
        if (json_array_size(vl)) json_object_set(vpns, key, vl);
        json_decref(vl);
        log_unconverted(log, m, key);
    }
    json_t *data = json_pack("{s:i,s:s,s:o,s:o,s:o,s:o}", "Product", 0, "Version", version, "VdomList", vlist,
                             "Interface", intf, "Route", routes, "VPNPhase2", vpns);
    if (lucent) json_object_set(data, "LucentPolicyAssign", json_object_get(extra, "LucentPolicyAssign"));
    if (cp) {
        json_object_set_new(data, "CMA", json_string(ctx));
        json_object_set(data, "Firewall", json_object_get(extra, "Firewall"));
        json_object_set(data, "PolicyPackage", json_object_get(extra, "PolicyPackage"));
    }
    json_t *cache = json_pack("{s:s,s:s?,s:s?,s:o}", "source", cfg, "mode", mode, "series", series, "vdoms", p.vdoms);
    json_decref(extra);
    free(cfg);
    return result(0, NULL, data, cache, log);
}

/* ---------------- ConvertTest: cached model + the user's resolve -> ConfigurationCollection ---------------- */
typedef struct { json_t *m, *resolve, *log, *zones; int zonebased; const char *domain; json_t *fwsel; } Conv;

static int fw_selected(Conv *c, const char *fw)
{
    if (!fw || !json_array_size(c->fwsel)) return 1;
    size_t i; json_t *v;
    json_array_foreach(c->fwsel, i, v) if (EQ(S(v), fw)) return 1;
    return 0;
}

/* the user's row for an interface, from any key of the resolve */
static json_t *resolved_intf(Conv *c, const char *orig, const char *fw)
{
    const char *k; json_t *l;
    json_object_foreach(json_object_get(c->resolve, "Interface"), k, l) {
        size_t i; json_t *e;
        json_array_foreach(l, i, e)
            if (G(e, "OrigName") && EQ(G(e, "OrigName"), orig) && (!fw || !G(e, "Firewall") || EQ(G(e, "Firewall"), fw) || EQ(k, fw))) return e;
    }
    return NULL;
}

static json_t *model_intf(Conv *c, const char *name)
{
    size_t i; json_t *e;
    json_array_foreach(json_object_get(c->m, "interfaces"), i, e) if (EQ(G(e, "name"), name)) return e;
    json_array_foreach(json_object_get(c->m, "interfaces"), i, e) if (G(e, "alias") && EQ(G(e, "alias"), name)) return e;
    return NULL;
}

static const char *mapped_name(Conv *c, json_t *e)
{
    json_t *r = resolved_intf(c, G(e, "name"), G(e, "fw"));
    const char *mn = r ? G(r, "MapName") : NULL;
    return mn && *mn ? mn : G(e, "name");
}

/* a rule's interface/zone reference -> zone name, or the interface's source name (TuningJob maps it) */
static const char *intf_ref(Conv *c, const char *n)
{
    if (!n || !strcasecmp(n, "any")) return "any";
    if (c->zonebased) {
        if (!json_object_get(c->zones, n))
            json_object_set_new(c->zones, n, json_pack("{s:s,s:s,s:[],s:[]}", "Name", n, "IntraZone", "deny", "InterfaceList", "OrigInterfaceList"));
        return n;
    }
    json_t *e = model_intf(c, n);
    if (e) return G(e, "name");
    char msg[256];
    snprintf(msg, sizeof msg, "interface %s is not defined", n);
    log_add(c->log, "Unconverted", 4, "Interface", msg);
    return "any";
}

static int defined(Conv *c, const char *n, int svc)
{
    return m_find(c->m, svc ? "services" : "addresses", n) || m_find(c->m, svc ? "svcgrps" : "addrgrps", n);
}

/* address or service reference in a rule or group -> target name, or NULL when it is unknown */
static const char *obj_ref(Conv *c, const char *n, int svc, json_t *used)
{
    if (!svc && (!strcasecmp(n, "any") || !strcasecmp(n, "all") || EQ(n, "any4"))) n = "all";
    else if (svc && (EQ(n, "ALL") || !strcasecmp(n, "any"))) n = "ALL";
    else if (!(svc && EQ(n, "ALL_ICMP")) && !defined(c, n, svc)) {
        char msg[256];
        snprintf(msg, sizeof msg, "%s %s is not defined; reference dropped", svc ? "service" : "address", n);
        log_add(c->log, "Unconverted", 4, svc ? "Service" : "Address", msg);
        return NULL;
    }
    json_object_set_new(used, n, json_true());
    return n;
}

static json_t *names(Conv *c, json_t *list, int svc, json_t *used, const char *dflt)
{
    json_t *out = json_array();
    size_t i; json_t *v;
    json_array_foreach(list, i, v) {
        const char *n = obj_ref(c, S(v), svc, used);
        if (n) json_array_append_new(out, json_string(n));
    }
    if (!json_array_size(out)) { json_array_append_new(out, json_string(dflt)); json_object_set_new(used, dflt, json_true()); }
    return out;
}

static void counter(json_t *rc, const char *kind, size_t n)
{
    json_object_set_new(rc, kind, json_pack("{s:s,s:i}", "ObjName", kind, "ObjCounter", (int)n));
}

/* product names that the C# tuning and export compare strProduct with; each of them has a NAT tuner */
static const char *cisco_product(const char *mode, const char *series)
{
    static const char *names[][2] = { { "pix", "Cisco PIX" }, { "asa", "Cisco ASA" }, { "fwsm", "Cisco FWSM" }, { "ios", "Cisco IOS" } };
    if (!mode || !series || !EQ(mode, "cisco")) return NULL;
    for (size_t i = 0; i < sizeof names / sizeof *names; i++) if (EQ(series, names[i][0])) return names[i][1];
    return NULL;
}

/* the names of a policy list as one cell, "a b" */
static char *cell(json_t *list)
{
    size_t i, len = 1; json_t *v;
    json_array_foreach(list, i, v) len += strlen(S(v)) + 1;
    char *out = calloc(1, len);
    json_array_foreach(list, i, v) { if (i) strcat(out, " "); strcat(out, S(v)); }
    return out;
}

/* NAT model (NATConfigurationCollection) for the Cisco products: the PIX-style tuner (PIX, FWSM, ASA before 8.3)
 * gets the named interfaces, the static NAT lines and the source rules (PIXPolicy, which the NAT review traces
 * back to the converted policies by name); the other products get an empty model */
static json_t *convert_nat(Conv *c, json_t *cc, const char *mode, const char *series)
{
    const char *product = cisco_product(mode, series);
    if (!product) return NULL;
    json_t *nat = json_object();
    int maj = (int)json_integer_value(json_object_get(cc, "nMajorVersion")), min = (int)json_integer_value(json_object_get(cc, "nMinorVersion"));
    if (EQ(series, "pix") || EQ(series, "fwsm") || (EQ(series, "asa") && (maj < 8 || (maj == 8 && min <= 2)))) {
        json_t *ifs = json_object(), *st = json_array();
        size_t i; json_t *e;
        json_array_foreach(json_object_get(c->m, "interfaces"), i, e) {
            if (!G(e, "alias")) continue;
            json_object_set_new(ifs, G(e, "alias"), json_pack("{s:s,s:s,s:s,s:s?,s:s?,s:s?}", "Alias", G(e, "alias"), "Name", G(e, "alias"),
                "MappedName", mapped_name(c, e), "Security", G(e, "security"), "IP", G(e, "ip"), "Mask", G(e, "mask")));
        }
        json_array_foreach(json_object_get(c->m, "natstatic"), i, e) json_array_append(st, e);
        json_t *orig = json_array();
        json_array_foreach(json_object_get(json_object_get(cc, "PolicyPackages"), c->domain), i, e) {
            char *si = cell(json_object_get(e, "listSrcIntf")), *di = cell(json_object_get(e, "listDstIntf"));
            char *sa = cell(json_object_get(e, "listSrcAddr")), *da = cell(json_object_get(e, "listDstAddr"));
            char *sv = cell(json_object_get(e, "listService"));
            json_array_append_new(orig, json_pack("{s:s,s:s,s:s,s:s,s:s,s:s,s:s,s:s,s:s,s:s,s:s}", "Name", G(e, "strName"),
                "DistinguishName", G(e, "strOrigName"), "LORNELIOPolicyName", G(e, "strName"), "SrcIntf", si, "DstIntf", di,
                "SrcAddr", sa, "DstAddr", da, "Service", sv, "Action", G(e, "strAction"), "Schedule", G(e, "strSchedule"),
                "Status", G(e, "strStatus")));
            free(si); free(di); free(sa); free(da); free(sv);
        }
        json_object_set_new(nat, "PIXPolicy", orig);
        json_object_set_new(nat, "PIXNatIF", ifs);
        json_object_set_new(nat, "PIXStatic", json_pack("{s:o}", c->domain, st));
    }
    return nat;
}

static json_t *convert_model(Conv *c, Args *a, const char *mode, const char *series)
{
    json_t *cc = json_object(), *m = c->m;
    const char *ftmode = arg(a, "-ftmode");
    json_t *sv = json_object_get(c->resolve, "SelectedVdom");
    json_t *vdoms = json_array_size(sv) ? json_deep_copy(sv) : json_pack("[s]", c->domain);
    json_object_set_new(cc, "Vdoms", vdoms);
    json_object_set_new(cc, "CurrVDOM", json_string(c->domain));
    if (G(c->resolve, "AdminContext") && *G(c->resolve, "AdminContext")) json_object_set(cc, "ManagementVDOM", json_object_get(c->resolve, "AdminContext"));
    if (arg(a, "-dstdir")) json_object_set_new(cc, "strOutputDir", json_string(arg(a, "-dstdir")));
    if (arg(a, "-dstsubpath")) json_object_set_new(cc, "strOutputSubDir", json_string(arg(a, "-dstsubpath")));
    json_object_set_new(cc, "strProduct", json_string(cisco_product(mode, series) ? cisco_product(mode, series) : series ? series : mode));
    int maj = 0, min = 0;
    if (G(m, "version")) sscanf(G(m, "version"), "%d.%d", &maj, &min);
    json_object_set_new(cc, "nMajorVersion", json_integer(maj));
    json_object_set_new(cc, "nMinorVersion", json_integer(min));

    /* interfaces and zones */
    json_t *ifs = json_array();
    size_t i; json_t *e;
    json_array_foreach(json_object_get(m, "interfaces"), i, e) {
        if (!fw_selected(c, G(e, "fw"))) continue;
        json_t *r = resolved_intf(c, G(e, "name"), G(e, "fw"));
        const char *ip = r && G(r, "IP") && *G(r, "IP") ? G(r, "IP") : G(e, "ip");
        const char *mask = r && G(r, "Netmask") && *G(r, "Netmask") ? G(r, "Netmask") : G(e, "mask");
        const char *st = r && G(r, "Status") && *G(r, "Status") ? G(r, "Status") : G(e, "status");
        json_t *parent = G(e, "parent") ? model_intf(c, G(e, "parent")) : NULL;
        json_t *fi = json_pack("{s:s,s:s,s:s?,s:s,s:s?,s:s?,s:s?,s:s?,s:s?,s:s?,s:s?,s:s?}", "OrigName", G(e, "name"),
            "MappedName", mapped_name(c, e), "Alias", r && G(r, "Alias") && *G(r, "Alias") ? G(r, "Alias") : G(e, "alias"), "Vdom", c->domain, "IP", ip, "Mask", mask, "Status", st,
            "IType", G(e, "type"), "VlanIntf", parent ? mapped_name(c, parent) : G(e, "parent"), "VlanID", G(e, "vlanid"),
            "Description", G(e, "description"), "Firewall", G(e, "fw"));
        json_array_append_new(ifs, fi);
        const char *z = G(e, "alias");
        if (c->zonebased && z) {
            intf_ref(c, z);
            json_t *zo = json_object_get(c->zones, z);
            json_array_append_new(json_object_get(zo, "InterfaceList"), json_string(mapped_name(c, e)));
            json_array_append_new(json_object_get(zo, "OrigInterfaceList"), json_string(G(e, "name")));
        }
    }
    json_object_set_new(cc, "Interfaces", ifs);

    /* policies first: they tell which predefined objects are needed */
    json_t *used = json_object(), *pkgs = json_object();
    int cp = EQ(mode, "checkpoint");
    int perpkg = cp && ftmode && EQ(ftmode, "FMGR");
    const char *key = (EQ(mode, "cisco") || EQ(mode, "juniper") || cp) ? c->domain
                    : (ftmode && EQ(ftmode, "FMGR") && !EQ(mode, "pan")) ? c->domain : "root";
    json_t *selpkg = json_object_get(c->resolve, "SelectedPolicyPackage");
    int idx = 0;
    json_array_foreach(json_object_get(m, "rules"), i, e) {
        const char *pkg = G(e, "pkg");
        if (pkg && json_array_size(selpkg)) {
            int ok = 0; size_t q; json_t *v;
            json_array_foreach(selpkg, q, v) if (EQ(S(v), pkg)) ok = 1;
            if (!ok) continue;
        }
        json_t *inst = json_object_get(e, "install");
        if (cp && json_array_size(inst) && json_array_size(c->fwsel)) {
            int ok = 0; size_t q; json_t *v;
            json_array_foreach(inst, q, v) if (!strcasecmp(S(v), "any") || fw_selected(c, S(v))) ok = 1;
            if (!ok) continue;
        }
        json_t *si = json_array(), *di = json_array(), *v;
        size_t q;
        json_array_foreach(json_object_get(e, "srcintf"), q, v) json_array_append_new(si, json_string(intf_ref(c, S(v))));
        json_array_foreach(json_object_get(e, "dstintf"), q, v) json_array_append_new(di, json_string(intf_ref(c, S(v))));
        if (!json_array_size(si)) json_array_append_new(si, json_string("any"));
        if (!json_array_size(di)) json_array_append_new(di, json_string("any"));
        json_t *po = json_pack("{s:i,s:s,s:o,s:o,s:o,s:o,s:o,s:s,s:s,s:s,s:s,s:s,s:s,s:s?,s:s}", "nIndex", ++idx, "strName", G(e, "name"),
            "listSrcIntf", si, "listDstIntf", di, "listSrcAddr", names(c, json_object_get(e, "src"), 0, used, "all"),
            "listDstAddr", names(c, json_object_get(e, "dst"), 0, used, "all"),
            "listService", names(c, json_object_get(e, "svc"), 1, used, "ALL"), "strAction", G(e, "action"),
            "strStatus", json_is_false(json_object_get(e, "enabled")) ? "disable" : "enable", "strSchedule", "always",
            "strLogTraffic", json_is_true(json_object_get(e, "log")) ? "all" : "utm", "strGlobalLocation", "middle",
            "strOriginal", "firewall rule", "strComment", G(e, "comment"), "strOrigName", G(e, "name"));
        const char *k = perpkg && pkg ? pkg : key;
        json_t *l = json_object_get(pkgs, k);
        if (!l) json_object_set_new(pkgs, k, l = json_array());
        json_array_append_new(l, po);
    }
    if (!json_object_get(pkgs, perpkg ? (json_array_size(selpkg) ? S(json_array_get(selpkg, 0)) : key) : key))
        json_object_set_new(pkgs, perpkg && json_array_size(selpkg) ? S(json_array_get(selpkg, 0)) : key, json_array());
    json_object_set_new(cc, "PolicyPackages", pkgs);
    json_object_set(cc, "Zones", c->zones);

    /* groups pull in their members */
    json_t *ag = json_array(), *sg = json_array();
    for (int svc = 0; svc < 2; svc++) {
        json_array_foreach(json_object_get(m, svc ? "svcgrps" : "addrgrps"), i, e) {
            json_t *mem = json_array(), *v;
            size_t q;
            json_array_foreach(json_object_get(e, "members"), q, v) {
                const char *n = obj_ref(c, S(v), svc, used);
                if (n) json_array_append_new(mem, json_string(n));
            }
            if (!json_array_size(mem)) {
                char msg[256];
                snprintf(msg, sizeof msg, "group %s has no members and is left out", G(e, "name"));
                log_add(c->log, "Unconverted", 4, svc ? "Service Group" : "Address Group", msg);
                json_decref(mem);
                continue;
            }
            json_array_append_new(svc ? sg : ag, json_pack("{s:s,s:s,s:o}", "Name", G(e, "name"), "OrigName", G(e, "name"), "MemberList", mem));
        }
    }
    json_object_set_new(cc, "AddressGroups", ag);
    json_object_set_new(cc, "ServiceGroups", sg);

    json_t *aip = json_object(), *arange = json_object(), *stcp = json_object(), *sicmp = json_object(), *sproto = json_object();
    json_array_foreach(json_object_get(m, "addresses"), i, e) {
        const char *n = G(e, "name");
        if (G(e, "first")) json_object_set_new(arange, n, json_pack("{s:s,s:s?,s:s?,s:s}", "Name", n, "IPStart", G(e, "first"), "IPEnd", G(e, "last"), "OrigName", n));
        else json_object_set_new(aip, n, json_pack("{s:s,s:s?,s:s?,s:s,s:s?,s:b}", "Name", n, "IP", G(e, "ip"), "Netmask", G(e, "mask"),
                                                    "OrigName", n, "Comment", G(e, "comment"), "SelfGen", json_is_true(json_object_get(e, "selfgen"))));
    }
    if (json_object_get(used, "all") && !json_object_get(aip, "all"))
        json_object_set_new(aip, "all", json_pack("{s:s,s:s,s:s,s:s,s:b}", "Name", "all", "IP", "0.0.0.0", "Netmask", "0.0.0.0", "OrigName", "any", "SelfGen", 1));
    json_array_foreach(json_object_get(m, "services"), i, e) {
        const char *n = G(e, "name"), *pr = G(e, "proto") ? G(e, "proto") : "tcp", *pt = G(e, "ports") ? G(e, "ports") : "1-65535";
        if (EQ(pr, "icmp")) { json_object_set_new(sicmp, n, json_pack("{s:s,s:s}", "Name", n, "Protocol", "ICMP")); continue; }
        int t = !EQ(pr, "udp"), u = !EQ(pr, "tcp");
        json_object_set_new(stcp, n, json_pack("{s:s,s:s,s:s,s:s,s:s}", "Name", n, "Type", pr, "TCPPort", t ? pt : "",
                                               "UDPPort", u ? pt : "", "OrigName", n));
    }
    if (json_object_get(used, "ALL")) json_object_set_new(sproto, "ALL", json_pack("{s:s,s:s,s:s}", "Name", "ALL", "Protocol", "IP", "OrigName", "ALL"));
    if (json_object_get(used, "ALL_ICMP")) json_object_set_new(sicmp, "ALL_ICMP", json_pack("{s:s,s:s}", "Name", "ALL_ICMP", "Protocol", "ICMP"));
    json_object_set_new(cc, "AddressesIP", aip);
    json_object_set_new(cc, "AddressesRange", arange);
    json_object_set_new(cc, "ServicesTCPUDP", stcp);
    json_object_set_new(cc, "ServicesICMP", sicmp);
    json_object_set_new(cc, "ServicesProtocol", sproto);
    json_decref(used);

    json_t *rc = json_object();
    counter(rc, "Interface", json_array_size(json_object_get(m, "interfaces")));
    counter(rc, "Zone", json_object_size(c->zones));
    counter(rc, "Address", json_array_size(json_object_get(m, "addresses")));
    counter(rc, "Address Group", json_array_size(json_object_get(m, "addrgrps")));
    counter(rc, "Service", json_array_size(json_object_get(m, "services")));
    counter(rc, "Service Group", json_array_size(json_object_get(m, "svcgrps")));
    counter(rc, "Schedule", 0);
    counter(rc, "Schedule Group", 0);
    json_object_set_new(cc, "RawObjectCounter", rc);
    return cc;
}

/* static routes: the user's edited list when the resolve has one for this system, else the route
 * file's, else the parsed ones */
static json_t *convert_routes(Conv *c, const char *routejson, int cp)
{
    json_t *out = json_array(), *rr = json_object_get(c->resolve, "Route"), *list = json_object_get(rr, c->domain);
    size_t i; json_t *e;
    if (!list && json_object_size(rr) && (cp || json_object_size(rr) == 1)) {
        const char *k; json_t *l;
        list = json_array();
        json_object_foreach(rr, k, l) if (!cp || fw_selected(c, k)) json_array_extend(list, l);
        json_array_foreach(list, i, e) {
            json_t *x = model_intf(c, G(e, "Interface") ? G(e, "Interface") : "");
            json_array_append_new(out, json_pack("{s:s?,s:s?,s:s?,s:s?,s:s,s:b}", "Interface", x ? mapped_name(c, x) : G(e, "Interface"),
                "Network", G(e, "Network"), "NetMask", G(e, "Netmask"), "Gateway", G(e, "Gateway"), "Distance", "10", "BlackHole", 0));
        }
        json_decref(list);
        return out;
    }
    if (list) {
        json_array_foreach(list, i, e) {
            json_t *x = model_intf(c, G(e, "Interface") ? G(e, "Interface") : "");
            json_array_append_new(out, json_pack("{s:s?,s:s?,s:s?,s:s?,s:s,s:b}", "Interface", x ? mapped_name(c, x) : G(e, "Interface"),
                "Network", G(e, "Network"), "NetMask", G(e, "Netmask"), "Gateway", G(e, "Gateway"), "Distance", "10", "BlackHole", 0));
        }
        return out;
    }
    json_t *rj = routejson && *routejson ? json_loads(routejson, 0, NULL) : NULL;
    json_t *rf = json_object_get(json_object_get(rj, "Route"), c->domain);
    if (!rf && json_object_size(json_object_get(rj, "Route")) == 1) rf = json_object_iter_value(json_object_iter(json_object_get(rj, "Route")));
    if (rf) {
        json_array_foreach(rf, i, e) {
            json_t *x = model_intf(c, G(e, "Interface") ? G(e, "Interface") : "");
            json_t *cp2 = json_deep_copy(e);
            if (x) json_object_set_new(cp2, "Interface", json_string(mapped_name(c, x)));
            json_array_append_new(out, cp2);
        }
    } else {
        json_array_foreach(json_object_get(c->m, "routes"), i, e) {
            json_t *x = G(e, "intf") ? model_intf(c, G(e, "intf")) : intf_for_gateway(c->m, G(e, "gw"));
            json_array_append_new(out, route_json(e, x ? mapped_name(c, x) : G(e, "intf")));
        }
    }
    json_decref(rj);
    return out;
}

/* IPsec VPNs: a phase 1 and a phase 2 per crypto map entry; the ISAKMP mode the user gave wins */
static void convert_vpns(Conv *c, json_t *cc)
{
    json_t *p1 = json_object(), *p2 = json_object(), *rl = json_object_get(json_object_get(c->resolve, "VPNPhase2"), c->domain), *e, *r;
    const char *k;
    json_object_foreach(json_object_get(c->m, "vpns"), k, e) {
        const char *mode = G(e, "ISAKMPMethod");
        size_t i;
        json_array_foreach(rl, i, r)
            if (G(r, "ISAKMPMethod") && EQ(G(r, "Name"), G(e, "Name")) && EQ(G(r, "Priority"), G(e, "Priority"))) mode = G(r, "ISAKMPMethod");
        char name[300];
        snprintf(name, sizeof name, "%s_%s", G(e, "Name"), G(e, "Priority"));
        json_t *x = G(e, "Interface") ? model_intf(c, G(e, "Interface")) : NULL;
        json_object_set_new(p1, name, json_pack("{s:s,s:s,s:s?,s:s?,s:s?,s:s}", "Name", name, "OrigName", k, "Interface",
            x ? mapped_name(c, x) : G(e, "Interface"), "RemoteGateway", G(e, "Peer"), "Mode", mode, "RemoteGateType", G(e, "Dynamic") ? "dynamic" : "static"));
        json_object_set_new(p2, name, json_pack("{s:s,s:s,s:s}", "Name", name, "OrigName", k, "Phase1", name));
    }
    json_object_set_new(cc, "VPNPhase1", p1);
    json_object_set_new(cc, "VPNPhase2", p2);
}

static char *html_esc(const char *s)
{
    size_t n = 0;
    for (const char *c = s; *c; c++) n += *c == '<' || *c == '>' ? 4 : *c == '&' ? 5 : 1;
    char *o = malloc(n + 1), *q = o;
    for (const char *c = s; *c; c++) {
        if (*c == '<') q = stpcpy(q, "&lt;"); else if (*c == '>') q = stpcpy(q, "&gt;");
        else if (*c == '&') q = stpcpy(q, "&amp;"); else *q++ = *c;
    }
    *q = 0;
    return o;
}

static FILE *open_out(const char *dir, const char *name)
{
    mkdirs(dir);
    char *d = map_path(dir), *p = path_join(d, name);
    FILE *f = fopen(p, "w");
    free(d); free(p);
    return f;
}

static void write_unconverted_table(const char *dstdir, json_t *log)
{
    FILE *f = open_out(dstdir, "report-unconverted-table.html");
    if (!f) return;
    fprintf(f, "<html><head><link rel=\"stylesheet\" href=\"style.css\"/></head><body>\n<table>\n<tr><th>Source</th><th>Not converted</th></tr>\n");
    size_t i; json_t *e;
    json_array_foreach(json_object_get(log, "Unconverted"), i, e) {
        char *a = html_esc(G(e, "From")), *b = html_esc(G(e, "Content"));
        fprintf(f, "<tr><td>%s</td><td>%s</td></tr>\n", a, b);
        free(a); free(b);
    }
    fprintf(f, "</table>\n</body></html>\n");
    fclose(f);
}

EXPORT EngineResult ConvertTest(int32_t argc, char **argv, const char *resolvedJson, const char *cachedJson,
                                const char *cachedRouteJson, const char *code, const char *sign)
{
    (void)code; (void)sign;
    Args a = { argc, argv };
    const char *mode = arg(&a, "-mode"), *series = arg(&a, "-series");
    status_set("Converting", arg(&a, "-selectedvdom"));
    json_t *cache = cachedJson && *cachedJson ? json_loads(cachedJson, 0, NULL) : NULL;
    json_t *resolve = resolvedJson ? json_loads(resolvedJson, 0, NULL) : NULL;
    if (!resolve) resolve = json_object();
    if (!mode) mode = G(cache, "mode");
    if (!mode) { json_decref(cache); json_decref(resolve); return failure("No source vendor was given.%s", ""); }
    const char *domain = G(resolve, "CurrVdom");
    if (!domain || !*domain) domain = arg(&a, "-selectedvdom");
    json_t *vdoms = json_object_get(cache, "vdoms");
    if (!vdoms && !(domain && EQ(domain, "#Global"))) {       /* nothing cached for this system: read the source again */
        char *cfg = map_path(arg(&a, "-config"));
        Parse p = { json_object(), series };
        if (!cfg || parse_source(&p, mode, series, cfg, domain, &a, NULL) != 0) {
            json_decref(p.vdoms); json_decref(cache); json_decref(resolve);
            EngineResult r = failure("Nothing was parsed for %s; run the parse phase first.", domain);
            free(cfg);
            return r;
        }
        free(cfg);
        json_decref(cache);
        cache = json_pack("{s:o}", "vdoms", p.vdoms);
        vdoms = p.vdoms;
    }
    if (!domain || !*domain) domain = json_object_size(vdoms) ? json_object_iter_key(json_object_iter(vdoms)) : "root";
    json_t *m = json_object_get(vdoms, domain);
    if (!m && !EQ(domain, "#Global") && json_object_size(vdoms) == 1) m = json_object_iter_value(json_object_iter(vdoms));
    json_t *empty = NULL;
    if (!m) {                                                 /* "#Global" or a system with nothing of its own */
        Parse p = { empty = json_object(), series };
        m = vd(&p, domain);
    }
    Conv c = { m, resolve, json_object(), json_object(), G(m, "zonebased") != NULL, domain, json_object_get(resolve, "SelectedFirewall") };
    json_t *cc = convert_model(&c, &a, mode, series);
    json_object_set_new(cc, "StaticRoute", convert_routes(&c, cachedRouteJson, EQ(mode, "checkpoint")));
    convert_vpns(&c, cc);
    json_t *nat = convert_nat(&c, cc, mode, series);
    log_unconverted(c.log, m, domain);
    if (EQ(mode, "cisco") || EQ(mode, "checkpoint")) write_unconverted_table(arg(&a, "-dstdir") ? arg(&a, "-dstdir") : ".", c.log);
    json_decref(c.zones);
    json_decref(empty);
    json_decref(cache);
    json_decref(resolve);
    EngineResult r = result(0, NULL, cc, NULL, c.log);
    r.Cache = nat ? dump(nat) : strdup("null");              /* no NAT model: NAT tuning is skipped */
    json_decref(nat);
    r.CacheSize = (int32_t)strlen(r.Data);                    /* PAN reads Data by this length */
    return r;
}

/* ---------------- Report: target configuration text and the report pages ---------------- */
static void list_words(FILE *f, const char *set, json_t *a)
{
    if (!json_array_size(a)) return;
    fprintf(f, "        set %s", set);
    size_t i; json_t *v;
    json_array_foreach(a, i, v) fprintf(f, " \"%s\"", S(v));
    fprintf(f, "\n");
}

/* "config firewall <kind>" with one edit per group and its members; nothing when there are none */
static void write_groups(FILE *f, const char *kind, json_t *groups)
{
    size_t i; json_t *e;
    if (!json_array_size(groups)) return;
    fprintf(f, "config firewall %s\n", kind);
    json_array_foreach(groups, i, e) {
        fprintf(f, "    edit \"%s\"\n", G(e, "Name"));
        list_words(f, "member", json_object_get(e, "MemberList"));
        fprintf(f, "    next\n");
    }
    fprintf(f, "end\n");
}

/* "config <section>" with one edit per named item and the words of its list field; nothing when there are none */
static void write_lists(FILE *f, const char *section, json_t *items, const char *set, const char *field)
{
    const char *k; json_t *e;
    if (!json_object_size(items)) return;
    fprintf(f, "config %s\n", section);
    json_object_foreach(items, k, e) {
        fprintf(f, "    edit \"%s\"\n", k);
        list_words(f, set, json_object_get(e, field));
        fprintf(f, "    next\n");
    }
    fprintf(f, "end\n");
}

/* "set <what> a", or "a-b" when the range ends elsewhere; nothing without a start */
static void set_range(FILE *f, const char *set, const char *a, const char *b)
{
    if (!a || !*a) return;
    if (b && *b && !EQ(a, b)) fprintf(f, "        set %s %s-%s\n", set, a, b);
    else fprintf(f, "        set %s %s\n", set, a);
}

static void write_config(FILE *f, json_t *j, int vdom)
{
    const char *cur = G(j, "CurrVDOM");
    size_t i; json_t *e; const char *k;
    /* the wizard's VDOM mapping names the VDOM that the converted one becomes */
    if (cur && G(json_object_get(j, "VdomMapping"), cur)) cur = G(json_object_get(j, "VdomMapping"), cur);
    if (vdom && cur) fprintf(f, "config vdom\nedit \"%s\"\n", cur);
    if (json_array_size(json_object_get(j, "Interfaces"))) {
        fprintf(f, "config system interface\n");
        json_array_foreach(json_object_get(j, "Interfaces"), i, e) {
            fprintf(f, "    edit \"%s\"\n", G(e, "MappedName") ? G(e, "MappedName") : G(e, "OrigName"));
            if (G(e, "Vdom")) fprintf(f, "        set vdom \"%s\"\n", cur ? cur : G(e, "Vdom"));
            if (G(e, "IP")) fprintf(f, "        set ip %s %s\n", G(e, "IP"), G(e, "Mask") ? G(e, "Mask") : "255.255.255.255");
            if (G(e, "Alias")) fprintf(f, "        set alias \"%s\"\n", G(e, "Alias"));
            if (G(e, "Status") && EQ(G(e, "Status"), "down")) fprintf(f, "        set status down\n");
            if (G(e, "IType") && !EQ(G(e, "IType"), "physical")) fprintf(f, "        set type %s\n", G(e, "IType"));
            if (G(e, "VlanIntf")) fprintf(f, "        set interface \"%s\"\n", G(e, "VlanIntf"));
            if (G(e, "VlanID")) fprintf(f, "        set vlanid %s\n", G(e, "VlanID"));
            if (G(e, "Description")) fprintf(f, "        set description \"%s\"\n", G(e, "Description"));
            fprintf(f, "    next\n");
        }
        fprintf(f, "end\n");
    }
    write_lists(f, "system zone", json_object_get(j, "Zones"), "interface", "InterfaceList");
    if (json_object_size(json_object_get(j, "AddressesIP")) || json_object_size(json_object_get(j, "AddressesRange"))) {
        fprintf(f, "config firewall address\n");
        json_object_foreach(json_object_get(j, "AddressesIP"), k, e) {
            fprintf(f, "    edit \"%s\"\n        set subnet %s %s\n", k, G(e, "IP") ? G(e, "IP") : "0.0.0.0", G(e, "Netmask") ? G(e, "Netmask") : "0.0.0.0");
            if (G(e, "Comment")) fprintf(f, "        set comment \"%s\"\n", G(e, "Comment"));
            fprintf(f, "    next\n");
        }
        json_object_foreach(json_object_get(j, "AddressesRange"), k, e)
            fprintf(f, "    edit \"%s\"\n        set type iprange\n        set start-ip %s\n        set end-ip %s\n    next\n", k, G(e, "IPStart"), G(e, "IPEnd"));
        fprintf(f, "end\n");
    }
    write_groups(f, "addrgrp", json_object_get(j, "AddressGroups"));
    if (json_object_size(json_object_get(j, "ServicesTCPUDP")) || json_object_size(json_object_get(j, "ServicesICMP")) || json_object_size(json_object_get(j, "ServicesProtocol"))) {
        fprintf(f, "config firewall service custom\n");
        json_object_foreach(json_object_get(j, "ServicesTCPUDP"), k, e) {
            fprintf(f, "    edit \"%s\"\n", k);
            if (G(e, "TCPPort") && *G(e, "TCPPort")) fprintf(f, "        set tcp-portrange %s\n", G(e, "TCPPort"));
            if (G(e, "UDPPort") && *G(e, "UDPPort")) fprintf(f, "        set udp-portrange %s\n", G(e, "UDPPort"));
            fprintf(f, "    next\n");
        }
        json_object_foreach(json_object_get(j, "ServicesICMP"), k, e) fprintf(f, "    edit \"%s\"\n        set protocol ICMP\n    next\n", k);
        json_object_foreach(json_object_get(j, "ServicesProtocol"), k, e) fprintf(f, "    edit \"%s\"\n        set protocol %s\n    next\n", k, G(e, "Protocol") ? G(e, "Protocol") : "IP");
        fprintf(f, "end\n");
    }
    write_groups(f, "service group", json_object_get(j, "ServiceGroups"));
    if (json_object_size(json_object_get(j, "SchedulesRecur"))) {
        fprintf(f, "config firewall schedule recurring\n");
        json_object_foreach(json_object_get(j, "SchedulesRecur"), k, e) {
            fprintf(f, "    edit \"%s\"\n", k);
            if (G(e, "StartTime")) fprintf(f, "        set start \"%s\"\n", G(e, "StartTime"));
            if (G(e, "EndTime")) fprintf(f, "        set end \"%s\"\n", G(e, "EndTime"));
            list_words(f, "day", json_object_get(e, "WeekdayList"));
            fprintf(f, "    next\n");
        }
        fprintf(f, "end\n");
    }
    if (json_object_size(json_object_get(j, "SchedulesOnce"))) {
        fprintf(f, "config firewall schedule onetime\n");
        json_object_foreach(json_object_get(j, "SchedulesOnce"), k, e) {
            fprintf(f, "    edit \"%s\"\n", k);
            if (G(e, "StartYear") && *G(e, "StartYear"))
                fprintf(f, "        set start \"%s %s/%s/%s\"\n", G(e, "StartTime"), G(e, "StartYear"), G(e, "StartMonth"), G(e, "StartDay"));
            if (G(e, "EndYear") && *G(e, "EndYear"))
                fprintf(f, "        set end \"%s %s/%s/%s\"\n", G(e, "EndTime"), G(e, "EndYear"), G(e, "EndMonth"), G(e, "EndDay"));
            fprintf(f, "    next\n");
        }
        fprintf(f, "end\n");
    }
    write_lists(f, "firewall schedule group", json_object_get(j, "ScheduleGroups"), "member", "MemberList");
    if (json_object_size(json_object_get(j, "VIPs"))) {
        fprintf(f, "config firewall vip\n");
        json_object_foreach(json_object_get(j, "VIPs"), k, e) {
            fprintf(f, "    edit \"%s\"\n", k);
            set_range(f, "extip", G(e, "ExtIPStart"), G(e, "ExtIPEnd"));
            set_range(f, "mappedip", G(e, "MappedIPStart"), G(e, "MappedIPEnd"));
            if (G(e, "ExtInterface")) fprintf(f, "        set extintf \"%s\"\n", G(e, "ExtInterface"));
            if (G(e, "PortForward") && EQ(G(e, "PortForward"), "enable")) {
                fprintf(f, "        set portforward enable\n");
                if (G(e, "Protocol")) fprintf(f, "        set protocol %s\n", G(e, "Protocol"));
                set_range(f, "extport", G(e, "ExtPortStart"), G(e, "ExtPortEnd"));
                set_range(f, "mappedport", G(e, "MappedPortStart"), G(e, "MappedPortEnd"));
            }
            fprintf(f, "    next\n");
        }
        fprintf(f, "end\n");
    }
    if (json_object_size(json_object_get(j, "IPPools"))) {
        fprintf(f, "config firewall ippool\n");
        json_object_foreach(json_object_get(j, "IPPools"), k, e) {
            fprintf(f, "    edit \"%s\"\n", k);
            if (G(e, "Type")) fprintf(f, "        set type %s\n", G(e, "Type"));
            if (G(e, "StartIP")) fprintf(f, "        set startip %s\n", G(e, "StartIP"));
            if (G(e, "EndIP")) fprintf(f, "        set endip %s\n", G(e, "EndIP"));
            fprintf(f, "    next\n");
        }
        fprintf(f, "end\n");
    }
    if (json_array_size(json_object_get(j, "Policies"))) {
        fprintf(f, "config firewall policy\n");
        json_array_foreach(json_object_get(j, "Policies"), i, e) {
            fprintf(f, "    edit %s\n", G(e, "strName") ? G(e, "strName") : "0");
            list_words(f, "srcintf", json_object_get(e, "listSrcIntf"));
            list_words(f, "dstintf", json_object_get(e, "listDstIntf"));
            list_words(f, "srcaddr", json_object_get(e, "listSrcAddr"));
            list_words(f, "dstaddr", json_object_get(e, "listDstAddr"));
            fprintf(f, "        set action %s\n", G(e, "strAction") ? G(e, "strAction") : "deny");
            if (G(e, "strStatus") && EQ(G(e, "strStatus"), "disable")) fprintf(f, "        set status disable\n");
            fprintf(f, "        set schedule \"%s\"\n", G(e, "strSchedule") ? G(e, "strSchedule") : "always");
            list_words(f, "service", json_object_get(e, "listService"));
            if (G(e, "strLogTraffic")) fprintf(f, "        set logtraffic %s\n", G(e, "strLogTraffic"));
            if (G(e, "strComment")) fprintf(f, "        set comments \"%s\"\n", G(e, "strComment"));
            fprintf(f, "    next\n");
        }
        fprintf(f, "end\n");
    }
    if (json_array_size(json_object_get(j, "StaticRoute"))) {
        fprintf(f, "config router static\n");
        json_array_foreach(json_object_get(j, "StaticRoute"), i, e) {
            fprintf(f, "    edit %zu\n        set dst %s %s\n", i + 1, G(e, "Network") ? G(e, "Network") : "0.0.0.0", G(e, "NetMask") ? G(e, "NetMask") : "0.0.0.0");
            if (json_is_true(json_object_get(e, "BlackHole"))) fprintf(f, "        set blackhole enable\n");
            else {
                if (G(e, "Gateway")) fprintf(f, "        set gateway %s\n", G(e, "Gateway"));
                if (G(e, "Interface")) fprintf(f, "        set device \"%s\"\n", G(e, "Interface"));
            }
            if (G(e, "Distance")) fprintf(f, "        set distance %s\n", G(e, "Distance"));
            fprintf(f, "    next\n");
        }
        fprintf(f, "end\n");
    }
    const char *vk;
    if (json_object_size(json_object_get(j, "VPNPhase1"))) {
        fprintf(f, "config vpn ipsec phase1-interface\n");
        json_object_foreach(json_object_get(j, "VPNPhase1"), vk, e) {
            fprintf(f, "    edit \"%s\"\n", vk);
            if (G(e, "Interface")) fprintf(f, "        set interface \"%s\"\n", G(e, "Interface"));
            if (G(e, "Mode")) fprintf(f, "        set mode %s\n", G(e, "Mode"));
            if (G(e, "RemoteGateway")) fprintf(f, "        set remote-gw %s\n", G(e, "RemoteGateway"));
            fprintf(f, "    next\n");
        }
        fprintf(f, "end\nconfig vpn ipsec phase2-interface\n");
        json_object_foreach(json_object_get(j, "VPNPhase2"), vk, e)
            fprintf(f, "    edit \"%s\"\n        set phase1name \"%s\"\n    next\n", vk, G(e, "Phase1") ? G(e, "Phase1") : vk);
        fprintf(f, "end\n");
    }
    if (vdom && cur) fprintf(f, "end\n");
}

static size_t count_of(json_t *j, const char *k)
{
    json_t *v = json_object_get(j, k);
    return json_is_array(v) ? json_array_size(v) : json_object_size(v);
}

EXPORT EngineResult Report(int32_t argc, char **argv, const char *allFWObjectsJson, const char *code, const char *sign)
{
    (void)code; (void)sign;
    Args a = { argc, argv };
    json_t *j = allFWObjectsJson ? json_loads(allFWObjectsJson, 0, NULL) : NULL;
    const char *dst = arg(&a, "-dstdir"), *sub = arg(&a, "-dstsubpath");
    if (!j || !dst) { json_decref(j); EngineResult r = failure("The report input is not a configuration.%s", ""); r.Log = strdup("{}"); return r; }
    char *dir = path_join(dst, sub ? sub : "");
    status_set("Writing report", dir);
    int vdom = arg(&a, "-enablevdom") && EQ(arg(&a, "-enablevdom"), "1");
    json_t *log = json_object();
    char *text = NULL; size_t tl = 0;
    FILE *mem = open_memstream(&text, &tl);
    write_config(mem, j, vdom);
    fclose(mem);
    FILE *f = open_out(dir, "converted.conf");
    if (!f) { free(text); free(dir); json_decref(j); json_decref(log); EngineResult r = failure("Unable to write the output folder %s", dst); r.Log = strdup("{}"); return r; }
    fputs(text, f);
    fclose(f);

    static const struct { const char *key, *title, *limit; } kinds[] = {
        { "Interfaces", "Interfaces", "interface" }, { "Zones", "Zones", "zone" }, { "AddressesIP", "Addresses", "address" },
        { "AddressesRange", "Address ranges", "address" }, { "AddressGroups", "Address groups", "addrgrp" },
        { "ServicesTCPUDP", "Services", "service" }, { "ServiceGroups", "Service groups", "servicegrp" },
        { "SchedulesRecur", "Recurring schedules", "schedule" }, { "SchedulesOnce", "One-time schedules", "schedule" },
        { "ScheduleGroups", "Schedule groups", "schedulegrp" },
        { "Policies", "Policies", "policy" }, { "StaticRoute", "Static routes", "route" } };
    /* table sizes: "name=count;..." */
    const char *tbl = arg(&a, "-usetblsize");
    for (size_t k = 0; tbl && k < sizeof kinds / sizeof *kinds; k++) {
        const char *hit = strstr(tbl, kinds[k].limit);
        const char *eq = hit ? strpbrk(hit, "= ") : NULL;
        if (!eq || count_of(j, kinds[k].key) <= (size_t)atol(eq + 1) || atol(eq + 1) <= 0) continue;
        char msg[256];
        snprintf(msg, sizeof msg, "%zu %s exceed the target's table size of %ld", count_of(j, kinds[k].key), kinds[k].title, atol(eq + 1));
        log_add(log, "Table Size", 4, kinds[k].title, msg);
    }

    f = open_out(dir, "report-converted-cfg.html");
    if (f) {
        char *e = html_esc(text);
        fprintf(f, "<html><head><link rel=\"stylesheet\" href=\"../html/style.css\"/></head><body>\n<pre>\n%s</pre>\n</body></html>\n", e);
        free(e);
        fclose(f);
    }
    f = open_out(dir, "report-converted-table.html");
    if (f) {
        fprintf(f, "<html><head><link rel=\"stylesheet\" href=\"../html/style.css\"/></head><body>\n<table>\n<tr><th>Kind</th><th>Name</th></tr>\n");
        for (size_t k = 0; k < sizeof kinds / sizeof *kinds; k++) {
            json_t *v = json_object_get(j, kinds[k].key), *e;
            size_t i; const char *key;
            if (json_is_array(v)) json_array_foreach(v, i, e) {
                const char *n = G(e, "Name") ? G(e, "Name") : G(e, "MappedName") ? G(e, "MappedName") : G(e, "strName") ? G(e, "strName") : G(e, "Network");
                char *h = html_esc(n ? n : "");
                fprintf(f, "<tr><td>%s</td><td>%s</td></tr>\n", kinds[k].title, h);
                free(h);
            } else json_object_foreach(v, key, e) {
                char *h = html_esc(key);
                fprintf(f, "<tr><td>%s</td><td>%s</td></tr>\n", kinds[k].title, h);
                free(h);
            }
        }
        fprintf(f, "</table>\n</body></html>\n");
        fclose(f);
    }
    f = open_out(dir, "report.html");
    if (f) {
        fprintf(f, "<html><head><title>Conversion report</title><link rel=\"stylesheet\" href=\"../html/style.css\"/></head><body>\n");
        fprintf(f, "<h1>Conversion report: %s</h1>\n<table>\n", G(j, "CurrVDOM") ? G(j, "CurrVDOM") : sub ? sub : "");
        for (size_t k = 0; k < sizeof kinds / sizeof *kinds; k++)
            if (count_of(j, kinds[k].key)) fprintf(f, "<tr><td>%s</td><td>%zu</td></tr>\n", kinds[k].title, count_of(j, kinds[k].key));
        fprintf(f, "</table>\n<h2>Options</h2>\n<ul>\n");
        char *opts = strdup(arg(&a, "-options") ? arg(&a, "-options") : ""), *save = NULL;
        for (char *t = strtok_r(opts, ";", &save); t; t = strtok_r(NULL, ";", &save)) { char *h = html_esc(t); fprintf(f, "<li>%s</li>\n", h); free(h); }
        free(opts);
        fprintf(f, "</ul>\n<p><a href=\"report-converted-table.html\">Converted objects</a> | <a href=\"report-converted-cfg.html\">Converted configuration</a> | <a href=\"converted.conf\">converted.conf</a></p>\n</body></html>\n");
        fclose(f);
    }
    free(text); free(dir);
    json_decref(j);
    EngineResult r = result(0, NULL, NULL, NULL, log);
    return r;
}

/* ---------------- route output and Provider-1 files ---------------- */
EXPORT EngineResult CheckpointRouteParse(int32_t argc, char **argv)
{
    Args a = { argc, argv };
    char *file = map_path(arg(&a, "-route"));
    status_set("Parsing routes", file);
    json_t *log = json_object();
    json_t *routes = file ? parse_routes_output(file, log) : NULL;
    if (!routes) { json_decref(log); EngineResult r = failure("Unable to read the route file: %s", file); free(file); return r; }
    free(file);
    const char *fw = arg(&a, "-selectedvdom");
    json_t *cache = json_pack("{s:{s:o}}", "Route", fw && *fw ? fw : "root", routes);
    return result(0, NULL, NULL, cache, log);
}

EXPORT EngineResult CheckpointMDSParse(int32_t argc, char **argv)
{
    Args a = { argc, argv };
    char *mds = map_path(arg(&a, "-ckpmds")), *obj = map_path(arg(&a, "-ckpmdsobj")), *as = map_path(arg(&a, "-ckpgpassign"));
    status_set("Parsing MDS", mds);
    json_t *log = json_object();
    json_t *cache = mds && obj ? checkpoint_mds(mds, obj, as, log) : NULL;
    EngineResult r = cache ? result(0, NULL, NULL, cache, log) : (json_decref(log), failure("Unable to read the MDS files: %s", mds));
    free(mds); free(obj); free(as);
    return r;
}

/* ---------------- machine, build, licence ---------------- */
EXPORT char *GetHardwareID(void)
{
    char *id = read_file("/etc/machine-id", NULL);
    if (!id || !*id) {
        free(id);
        id = calloc(1, 256);
        gethostname(id, 255);
    }
    uint64_t h = 1469598103934665603ULL;
    for (const char *c = id; *c; c++) if (*c != '\n') { h ^= (unsigned char)*c; h *= 1099511628211ULL; }
    free(id);
    char *r = malloc(20);
    sprintf(r, "%04X-%04X-%04X-%04X", (unsigned)(h >> 48), (unsigned)(h >> 32) & 0xFFFF, (unsigned)(h >> 16) & 0xFFFF, (unsigned)h & 0xFFFF);
    return r;
}

EXPORT BuildInfo GetBuildInfo(void)
{
    static const char *mon = "JanFebMarAprMayJunJulAugSepOctNovDec";
    char m[4] = { 0 };
    BuildInfo b = { 0 };
    sscanf(__DATE__, "%3s %d %d", m, &b.nDay, &b.nYear);
    sscanf(__TIME__, "%d:%d", &b.nHour, &b.nMinute);
    b.nMonth = (int)((strstr(mon, m) - mon) / 3) + 1;
    b.nMajor = ENGINE_MAJOR; b.nMinor = ENGINE_MINOR; b.nPatch = ENGINE_PATCH;
    b.pBuildNum = strdup(ENGINE_BUILD);
    return b;
}

EXPORT DLLKeyVerifyResult VerifyActivationCode(const char *data, const char *signature, const char *HID)
{
    (void)data; (void)signature; (void)HID;
    DLLKeyVerifyResult r = { -1, (char *)"Activation code rejected: this engine build cannot verify licences.", NULL, NULL, NULL };
    return r;
}

EXPORT void ConversionEngineFreeMemory(void *p)
{
    free(p);
}
