<div style="font-family: Arial, sans-serif;">
    <h2>@@ProjectName@@ - order #@@OrderID@@</h2>
    <p>Dear @@Name@@,</p>
    <p>Thank you for your order. We have received it and will let you know when it is on its way.</p>
    <h3>Order details</h3>
    @@OrderDetails@@
    <p>@@ProjectName@@ - <a href="http://@@ServerName@@/">@@ServerName@@</a></p>
</div>
