/*
 * Plain data classes whose snake_case property names match the fields of marketplace JSON
 * payloads: an asset list wraps assets, and each asset points to its contract, auctions, orders
 * and last sale. OpenSeaAssetInfoElements is the exception. It groups the WPF controls of one
 * asset card's context menu and opens that menu below a corner tip element.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RaldaVio.Launcher.Models.OpenSea
{
    [Serializable]
    public class AssetCollection
    {
        public string name { get; set; }
        public string slug { get; set; }
        public string image_url { get; set; }
        /// <summary>
        /// Typed as object, so this member takes whatever value the deserializer produces for it,
        /// including null, with no fixed shape.
        /// </summary>
        public object short_description { get; set; }
        public string description { get; set; }
        public string external_url { get; set; }
        public object chat_url { get; set; }
        public object wiki_url { get; set; }
        public string large_image_url { get; set; }
        public string featured_image_url { get; set; }
        public bool featured { get; set; }
        public object banner_image_url { get; set; }
        public DisplayData display_data { get; set; }
        public bool hidden { get; set; }
        public DateTime created_date { get; set; }
    }

    [Serializable]
    public class AssetContract
    {
        public string address { get; set; }
    }

    [Serializable]
    public class DisplayData
    {
        public List<object> images { get; set; }
        public string card_display_style { get; set; }
    }

    [Serializable]
    public class LastSale
    {
        public PaymentToken payment_token { get; set; }
        /// <summary>
        /// Kept as a string, so the price is not parsed or rounded when the payload is read.
        /// </summary>
        public string total_price { get; set; }
    }

    [Serializable]
    public class OpenSeaAsset
    {
        public string token_id { get; set; }
        public string image_url { get; set; }
        public string name { get; set; }
        public AssetContract asset_contract { get; set; }
        public string permalink { get; set; }
        public List<OpenSeaAuction> auctions { get; set; }
        public List<OpenSeaSellOrder> sell_orders { get; set; }
        public LastSale last_sale { get; set; }
        public List<OpenSeaOrder> orders { get; set; }
    }

    /// <summary>
    /// Not serializable, unlike the payload classes, because it holds live UI references.
    /// ContextObject, with its ContextMenu, must be set before IsOpen is set to true, and Menu must
    /// be set before DataContext is.
    /// </summary>
    public class OpenSeaAssetInfoElements
    {
        public Grid CornerTip { get; set; }
        public ContextMenu Menu { get; set; }
        public Border ContextObject { get; set; }

        /// <summary>
        /// Write-only, and it does nothing when there is no Menu. Opening re-anchors the menu
        /// first, so it appears under CornerTip wherever it was placed before.
        /// </summary>
        public bool IsOpen { set
            {
                if (Menu == null)
                {
                    return;
                }

                if (value)
                {
                    Replace();
                }
                Menu.IsOpen = value;
            }
        }
        public OpenSeaAssetInfo DataContext { set => Menu.DataContext = value; }

        /// <summary>
        /// Acts on the menu attached to ContextObject, not on Menu directly; the two line up only
        /// when Menu is that same context menu.
        /// </summary>
        public void Replace()
        {
            ContextObject.ContextMenu.Placement = PlacementMode.Bottom;
            ContextObject.ContextMenu.PlacementTarget = CornerTip;
        }
    }

    [Serializable]
    public class OpenSeaAssets
    {
        public List<OpenSeaAsset> assets { get; set; }
    }

    [Serializable]
    public class OpenSeaAuction
    {
        public string ending_price { get; set; }
        public PaymentToken payment_token { get; set; }
    }

    [Serializable]
    public class Seller
    {
        public User user { get; set; }
        public string profile_img_url { get; set; }
        public string address { get; set; }
        public string config { get; set; }
    }

    [Serializable]
    public class OpenSeaCollection
    {
        public string name { get; set; }
        public string slug { get; set; }
        public string image_url { get; set; }
        public int owned_asset_count { get; set; }
    }

    /// <summary>
    /// Empty marker types: they give nested payload objects a type without reading any of their
    /// fields.
    /// </summary>
    [Serializable]
    public class PaymentToken
    {
    }

    [Serializable]
    public class OpenSeaSellOrder
    {
    }

    [Serializable]
    public class OpenSeaOrder
    {
    }

    [Serializable]
    public class User
    {
    }
}
