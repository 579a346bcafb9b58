<div style="font-family: Arial, sans-serif;">
    <h2>@@ProjectName@@ - new order #@@OrderID@@</h2>
    <p>A new order was placed on @@ServerName@@ at @@Date@@.</p>
    <table style="border-collapse: collapse;">
        <tr><td><b>Name</b></td><td>@@FirstName@@ @@LastName@@</td></tr>
        <tr><td><b>E-mail</b></td><td>@@Email@@</td></tr>
        <tr><td><b>Mobile</b></td><td>@@Mobile@@</td></tr>
        <tr><td><b>City</b></td><td>@@City@@</td></tr>
        <tr><td><b>Address</b></td><td>@@Address@@</td></tr>
        <tr><td><b>VAT number</b></td><td>@@VatNumber@@</td></tr>
    </table>
    <h3>Order details</h3>
    @@OrderDetails@@
</div>
