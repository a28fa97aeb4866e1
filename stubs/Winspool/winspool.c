/* Stand-in for the Windows print spooler (winspool.drv) under Mono, where there is no spooler:
 * every printer opens, and the RAW bytes of each job are appended to a file named after the
 * printer, <printer>.prn, in the folder named by the environment variable WINSPOOL_DIR (the
 * current folder when it is not set); an empty printer name is written to default.prn.
 * Only the calls of PrinterExtern/RawPrinterHelper are here. ReadPrinter reads nothing (there is
 * no device to answer) and GetPrinter/SetPrinter report failure.
 * 003's AlraRelIKSORISPrinters.dll.config maps winspool.drv to this libwinspool.so. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    FILE *plik;
} drukarka;

static int zadanie = 0;

int OpenPrinterA(const char *nazwa, void **uchwyt, void *ustawienia)
{
    const char *katalog = getenv("WINSPOOL_DIR");
    char sciezka[4096];
    char plik[1024];
    size_t i;
    drukarka *d;

    (void)ustawienia;
    if (uchwyt == NULL)
        return 0;
    snprintf(plik, sizeof plik, "%s", (nazwa == NULL || *nazwa == 0) ? "default" : nazwa);
    for (i = 0; plik[i]; ++i)
        if (plik[i] == '/' || plik[i] == '\\')
            plik[i] = '_';
    snprintf(sciezka, sizeof sciezka, "%s/%s.prn", (katalog && *katalog) ? katalog : ".", plik);
    d = malloc(sizeof *d);
    if (d == NULL)
        return 0;
    d->plik = fopen(sciezka, "ab");
    if (d->plik == NULL) {
        free(d);
        *uchwyt = NULL;
        return 0;
    }
    *uchwyt = d;
    return 1;
}

int ClosePrinter(void *uchwyt)
{
    drukarka *d = uchwyt;
    if (d == NULL)
        return 0;
    fclose(d->plik);
    free(d);
    return 1;
}

int StartDocPrinterA(void *uchwyt, int poziom, void *info)
{
    (void)poziom;
    (void)info;
    return uchwyt != NULL ? ++zadanie : 0;
}

int EndDocPrinter(void *uchwyt)
{
    return uchwyt != NULL;
}

int StartPagePrinter(void *uchwyt)
{
    return uchwyt != NULL;
}

int EndPagePrinter(void *uchwyt)
{
    return uchwyt != NULL;
}

int WritePrinter(void *uchwyt, const void *dane, int ile, int *zapisano)
{
    drukarka *d = uchwyt;
    size_t n;
    if (d == NULL || zapisano == NULL)
        return 0;
    n = fwrite(dane, 1, (size_t)ile, d->plik);
    fflush(d->plik);
    *zapisano = (int)n;
    return n == (size_t)ile;
}

int ReadPrinter(void *uchwyt, void *dane, int ile, int *odczytano)
{
    (void)dane;
    (void)ile;
    if (odczytano != NULL)
        *odczytano = 0;
    return uchwyt != NULL;
}

int GetPrinterA(void *uchwyt, int poziom, void *dane, int rozmiar, int *potrzeba)
{
    (void)uchwyt;
    (void)poziom;
    (void)dane;
    (void)rozmiar;
    if (potrzeba != NULL)
        *potrzeba = 0;
    return 0;
}

int SetPrinterA(void *uchwyt, int poziom, void *dane, int polecenie)
{
    (void)uchwyt;
    (void)poziom;
    (void)dane;
    (void)polecenie;
    return 0;
}
