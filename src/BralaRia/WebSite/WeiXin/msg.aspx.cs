using BralaRia.WebSite.ExUtility;

namespace BralaRia.WebSite.WeiXin
{
}
