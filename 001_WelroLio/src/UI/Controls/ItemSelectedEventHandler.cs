/*
 * Event delegate carrying ItemSelectedEventArgs, in the usual sender-and-args form.
 */
using System;

namespace WelroLio.UI.Controls
{
    public delegate void ItemSelectedEventHandler(Object sender, ItemSelectedEventArgs e);
}
