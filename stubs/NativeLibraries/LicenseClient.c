/* Stand-in for the licence server's client library LicenseClient.dll (the collector's License.cs): the
 * licence server is not here, so every install and every licence request is refused. */
int Install(void)
{
    return 0;
}

int Acquire(const void *product, const void *version, int major, int minor, int majorMinor, int minorMinor)
{
    return 0;
}
