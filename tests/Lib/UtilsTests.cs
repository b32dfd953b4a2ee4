/*
 * Exercises static helpers without a server or database. It covers JSON server-reply decoding and
 * the error code it leaves in Utils.LastSrvErr, and the lookup from reply code to message. It also
 * covers page counting, AddValueForBind ordering, text-box checks that roll back rejected edits,
 * and ProvinceHelper's city lookup. LastSrvErr is shared static state, so each assertion on it
 * reads the value left by the call just before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GalveVan.Lib.Util;
using GalveVan.UI;
using Xunit;

namespace GalveVan.Tests.Lib
{
    public class UtilsTests
    {
        /// <summary>
        /// The public fields carry the same names as the keys inside the reply's result object, and
        /// the first test expects the values to land in them.
        /// </summary>
        public class Shop
        {
            public string name;
            public int count;
        }

        [Fact]
        public void ServerReplyGivesResultAndErr()
        {
            Shop shop = Utils.DeserializeSrvResp<Shop>("{\"err\":\"ok\",\"result\":{\"name\":\"小店\",\"count\":3}}");
            Assert.Equal("小店", shop.name);
            Assert.Equal(3, shop.count);
            Assert.Equal("ok", Utils.LastSrvErr);

            // A reply with only err still updates LastSrvErr, even though its result is not used.
            Utils.DeserializeSrvResp<Shop>("{\"err\":\"login\"}");
            Assert.Equal("login", Utils.LastSrvErr);

            // Text that is not JSON gives null and sets LastSrvErr to PARSE_ERR instead of
            // throwing.
            Assert.Null(Utils.DeserializeSrvResp<Shop>("<html>502</html>"));
            Assert.Equal("PARSE_ERR", Utils.LastSrvErr);

            Assert.Equal("{\"err\":\"商品名重复\"}", Utils.DumpStream(new MemoryStream(Encoding.UTF8.GetBytes("{\"err\":\"商品名重复\"}"))));
        }

        [Fact]
        public void RawAndCommitRepliesNeverNull()
        {
            // Unlike DeserializeSrvResp, these two return an object even on bad input, carrying
            // PARSE_ERR in err.
            Assert.Equal("PARSE_ERR", Utils.DeserializeRawResp("not json").err);
            Assert.Equal("PARSE_ERR", Utils.DeserializeCommitSrvResp("").err);
            SrvCommitResp commit = Utils.DeserializeCommitSrvResp("{\"err\":\"ok\",\"iid\":\"0123456789abcdef01234567\"}");
            Assert.Equal("0123456789abcdef01234567", commit.iid);
        }

        [Fact]
        public void ReplyMessages()
        {
            Assert.Equal("商品名重复", Utils.GetHttpRetInfo("dup"));
            // An unrecognised code gives the same message as null, so unknown codes share one
            // fallback.
            Assert.Equal(Utils.GetHttpRetInfo(null), Utils.GetHttpRetInfo("OK"));

            SrvBatchOnResp resp = Utils.DeserializeRawResp("{\"err\":\"arg\",\"param\":{\"reason\":\"not_exist\"}}");
            Assert.Equal("商品不存在", Utils.GetBatchOnErrRetInfo(resp));
            Assert.Equal(Utils.GetBatchOnErrRetInfo(null), Utils.GetBatchOnErrRetInfo(Utils.DeserializeRawResp("{\"err\":\"busy\"}")));
        }

        [Fact]
        public void PageCount()
        {
            // Pages round up. For example, 25 items at 10 per page are two full pages plus one
            // partial page, so 3, while 0 items give 0 pages.
            Assert.Equal(0, Utils.GetPageCount(0, 10));
            Assert.Equal(1, Utils.GetPageCount(10, 10));
            Assert.Equal(2, Utils.GetPageCount(20, 10));
            Assert.Equal(3, Utils.GetPageCount(25, 10));
        }

        [Fact]
        public void BindValuesSortByTheirNumber()
        {
            List<AddValueForBind> list = new List<AddValueForBind>();
            list.Add(new AddValueForBind("十", 10));
            list.Add(new AddValueForBind("二", 2));
            // Sorting follows the number given to the constructor, not the display text, so the
            // item with 2 comes before the one with 10.
            list.Sort();
            Assert.Equal("二", list[0].Display);
        }

        [Fact]
        public void RejectedEditsRollBack()
        {
            using (Form form = new Form())
            {
                TextBox box = new TextBox();
                form.Controls.Add(box);
                form.CreateControl();

                box.Text = "12";
                // The key press records the current text, "12", as the value to restore. The
                // following change to "12a" is not an integer, so it is put back.
                Utils.TextBoxKeyPress(box, null);
                box.Text = "12a";
                Utils.IntegerTextBoxTextChanged(box, EventArgs.Empty, true);
                Assert.Equal("12", box.Text);

                Utils.TextBoxKeyPress(box, null);
                box.Text = "0";
                // With the last argument false, "0" is rejected as well. The float case below
                // shows true letting a zero through.
                Utils.IntegerTextBoxTextChanged(box, EventArgs.Empty, false);
                Assert.Equal("12", box.Text);

                box.Text = "3.5";
                Utils.TextBoxKeyPress(box, null);
                box.Text = "3.567";
                // "3.567" is rolled back to "3.5", the text recorded by the key press just before
                // the edit.
                Utils.FloatTextBoxTextChanged(box, EventArgs.Empty, true);
                Assert.Equal("3.5", box.Text);

                Utils.TextBoxKeyPress(box, null);
                box.Text = "0.00";
                Utils.FloatTextBoxTextChanged(box, EventArgs.Empty, false);
                Assert.Equal("3.5", box.Text);
                box.Text = "0.00";
                Utils.FloatTextBoxTextChanged(box, EventArgs.Empty, true);
                Assert.Equal("0.00", box.Text);
                Utils.ReleaseBalloonTip();
            }
        }

        [Fact]
        public void CitiesOfAProvince()
        {
            Assert.Equal("杭州市", ProvinceHelper.GetInstance().SelectCitiesByProvince("浙江省")[0]);
            // Only the exact province name matches. "浙江省" finds its cities and "浙江" finds none,
            // while "北京" is matched as written and lists only "北京市".
            Assert.Equal(new string[] { "北京市" }, ProvinceHelper.GetInstance().SelectCitiesByProvince("北京").ToArray());
            Assert.Empty(ProvinceHelper.GetInstance().SelectCitiesByProvince("浙江"));
        }
    }
}
