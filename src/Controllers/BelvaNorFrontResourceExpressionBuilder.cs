/*
 * Lets page markup bind a property to translated text by key. At page parse time ParseExpression
 * wraps the key in a LocaleStringResource, GetCodeExpression turns that into a compiled call to
 * GetVal, and at run time GetVal looks the key up in the working language through
 * BelvaNorFrontContext.
 */
using System;
using System.Web.UI;
using System.Web.Compilation;
using System.CodeDom;

namespace AlriLio.Controllers
{
    /// <summary>
    /// Lets markup use &lt;%$ BelvaNorFrontResources: key %&gt; bindings to pull translated text.
    /// </summary>
    [ExpressionPrefix("BelvaNorFrontResources")]
    public class BelvaNorFrontResourceExpressionBuilder : ExpressionBuilder
    {
        public override CodeExpression GetCodeExpression(System.Web.UI.BoundPropertyEntry entry, Object parsedData, ExpressionBuilderContext context)
        {
            EF.LocaleStringResource resultValue = (EF.LocaleStringResource)parsedData;

            // Only the key is emitted, as a literal, so the database lookup runs each time the
            // page executes rather than once when it compiles.
            return new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(this.GetType()), "GetVal", new CodeExpression[]{
                new CodePrimitiveExpression(resultValue.ResourceName)
            });
        }

        /// <summary>
        /// When no text exists for the key in the working language, the key itself comes back.
        /// </summary>
        public static string GetVal(string resourcekey)
        {
            return BelvaNorFrontContext.GetLocalResourcevalue(resourcekey);
        }

        public override Object ParseExpression(string expression, Type propertyType, ExpressionBuilderContext context)
        {
            // The object only carries the key to GetCodeExpression; no database read happens here.
            EF.LocaleStringResource retValue = new EF.LocaleStringResource();

            retValue.ResourceName = expression;

            return retValue;
        }
    }
}
