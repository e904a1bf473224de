/*
 * Holds process-wide static flags, all false at start. BasePage.UpdateCDataCache sets every one of
 * them except GGListUpdate.
 */
namespace nest.admin.pages
{
    public static class CacheUpdate
    {
        public static bool NewsUpdate = false;
        public static bool CompanyUpdate = false;
        public static bool NewsTypeUpdate = false;
        public static bool ProductTypeUpdate = false;
        public static bool ProductsUpdate = false;
        public static bool GGListUpdate = false;
    }
}
