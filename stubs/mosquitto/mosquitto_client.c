/*
 * Stand-in for the client side of the patched native Mosquitto library (mosquitto.dll) that
 * 039's MosquittoClientWrapper calls: its embedded_* functions, written here over Debian's
 * libmosquitto (libmosquitto1, libmosquitto-dev). The standard mosquitto_* functions the wrapper
 * also imports are libmosquitto's own, reached through this library's dependency on it.
 */
#include <errno.h>
#include <stdbool.h>
#include <stddef.h>
#include <mosquitto.h>

static int initialized;

/* A client of the broker at hostname:port with the id (a random one when none is given); the
 * connection is made by embedded_start. */
struct mosquitto *embedded_initialize_client(unsigned short argc, char **argv, const char *hostname, int port,
                                             int useSsl, int acceptInvalidCerts, const char *clientId)
{
    struct mosquitto *mosq;
    (void)argc; (void)argv; (void)hostname; (void)port; (void)useSsl;
    if (!initialized) {
        mosquitto_lib_init();
        initialized = 1;
    }
    mosq = mosquitto_new(clientId && *clientId ? clientId : NULL, true, NULL);
    if (mosq && acceptInvalidCerts)
        mosquitto_tls_insecure_set(mosq, true);
    return mosq;
}

/* Connects (TCP, then TLS when set up) and sends CONNECT; the broker's answer arrives through
 * mosquitto_loop and the connect callback. */
int embedded_start(struct mosquitto *mosq, const char *host, int port, int keepalive)
{
    return mosquitto_connect(mosq, host, port, keepalive);
}

int embedded_stop(struct mosquitto *mosq)
{
    int rc = mosquitto_loop_stop(mosq, true);
    return rc == MOSQ_ERR_NOT_FOUND ? MOSQ_ERR_SUCCESS : rc;
}

int embedded_publish_message(struct mosquitto *mosq, int *mid, const char *topic, int payloadlen, const void *payload,
                             int qos, int retain)
{
    return mosquitto_publish(mosq, mid, topic, payloadlen, payload, qos, retain != 0);
}

/* The system's error number as the Windows library reports it: a socket's error is a Winsock
 * code there (WSAGetLastError), which is the code the plugin turns into its text. */
static int windows_errno(int e)
{
    switch (e) {
    case ECONNREFUSED: return 10061;  /* WSAECONNREFUSED */
    case ETIMEDOUT: return 10060;     /* WSAETIMEDOUT */
    case EHOSTUNREACH: return 10065;  /* WSAEHOSTUNREACH */
    case ENETUNREACH: return 10051;   /* WSAENETUNREACH */
    case ECONNRESET: return 10054;    /* WSAECONNRESET */
    case ECONNABORTED: return 10053;  /* WSAECONNABORTED */
    case EADDRINUSE: return 10048;    /* WSAEADDRINUSE */
    case EADDRNOTAVAIL: return 10049; /* WSAEADDRNOTAVAIL */
    default: return e;
    }
}

/* The text of a Mosquitto result code; for MOSQ_ERR_ERRNO also the system's error number. */
const char *embedded_mosquitto_strerror(int mosq_errno, int *sys_errno)
{
    *sys_errno = mosq_errno == MOSQ_ERR_ERRNO ? windows_errno(errno) : 0;
    return mosquitto_strerror(mosq_errno);
}

struct mosquitto *embedded_SetOnLog(struct mosquitto *mosq, void (*callback)(struct mosquitto *, void *, int, const char *))
{
    mosquitto_log_callback_set(mosq, callback);
    return mosq;
}

struct mosquitto *embedded_SetOnConnect(struct mosquitto *mosq, void (*callback)(struct mosquitto *, void *, int))
{
    mosquitto_connect_callback_set(mosq, callback);
    return mosq;
}

struct mosquitto *embedded_SetOnDisconnect(struct mosquitto *mosq, void (*callback)(struct mosquitto *, void *, int))
{
    mosquitto_disconnect_callback_set(mosq, callback);
    return mosq;
}

struct mosquitto *embedded_SetOnMessage(struct mosquitto *mosq, void (*callback)(struct mosquitto *, void *, const struct mosquitto_message *))
{
    mosquitto_message_callback_set(mosq, callback);
    return mosq;
}
