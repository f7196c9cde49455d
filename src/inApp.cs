using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
#if UNITY_IOS
using SimpleJSON;
#endif


public class inApp {
    private static bool goodInit;

    public static List<inAppProduct> products = null;

    public static bool initInApp(string[] in_app_ids,
                                bool showLoadingView,
                                float[] loadingViewBackgroundRGBA,
                                float[] loadingViewBorderRGBA,
                                float[] loadingViewTextRGBA,
                                float[] loadingViewSpinnerRGBA)
    {
#if UNITY_IOS
        return UMP_initInApp(in_app_ids,
                            in_app_ids.Length,
                            showLoadingView,
                            loadingViewBackgroundRGBA,
                            loadingViewBorderRGBA,
                            loadingViewTextRGBA,
                            loadingViewSpinnerRGBA);
#else
        return false;
#endif
    }

    public static bool purchased(string idProduct)
    {
#if UNITY_IOS
        return UMP_purchased(idProduct);
#else
        return false;
#endif
    }

    public static void purchase(string idProduct)
    {
#if UNITY_IOS
        UMP_purchase(idProduct);
#endif
    }

    public static void recover()
    {
#if UNITY_IOS
        UMP_restorePurchases();
#endif
    }

    public static void requestProducts()
    {
#if UNITY_IOS
        UMP_requestProducts();
#endif
    }

    public static bool productsLoaded()
    {
#if UNITY_IOS
        return products != null;
#else
        return false;
#endif
    }

#if UNITY_IOS
    #region iOS
    [DllImport("__Internal")]
    private static extern bool UMP_initInApp(String[] _in_app_ids,
                                    int _lenght,
                                    bool showLoadingView,
                                    float[] loadingViewBackgroundRGBA,
                                    float[] loadingViewBorderRGBA,
                                    float[] loadingViewTextRGBA,
                                    float[] loadingViewSpinnerRGBA);

    [DllImport("__Internal")]
    private static extern bool UMP_purchased(String _idProduct);

    [DllImport("__Internal")]
    private static extern void UMP_purchase(String _idProduct);

    [DllImport("__Internal")]
    private static extern void UMP_requestProducts();

    [DllImport("__Internal")]
    private static extern void UMP_restorePurchases();
    #endregion
#endif

    public static void getProducts()
    {
#if UNITY_IOS
        products = new List<inAppProduct>();
        JSONNode jSONnode = JSONNode.Parse(UMP_jsonProducts());
        for (int i = 0; i < jSONnode.Count; i++)
        {
            JSONNode productNode = jSONnode[i];
            inAppProduct product = new inAppProduct();
            product.initProduct(productNode["Product_id"],
                                productNode["title"],
                                productNode["description"],
                                productNode["price_formatted"],
                                productNode["price"].AsFloat);
            products.Add(product);
        }
#endif
    }

    public static inAppProduct getProductForId(string _id)
    {
#if UNITY_IOS
        foreach (inAppProduct product in products)
        {
            if (product.id == _id)
            {
                return product;
            }
        }
#endif
        return null;
    }

#if UNITY_IOS
    [DllImport("__Internal")]
    private static extern String UMP_jsonProducts();
#endif
}
